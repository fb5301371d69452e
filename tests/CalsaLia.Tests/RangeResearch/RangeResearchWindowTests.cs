/*
 * Drives the range research view model through creating, building, opening and deleting one
 * report. The constructor points the data folder at a fresh temporary path and registers an empty
 * report repository before ImportedHands imports the hands. Dispose deletes that folder and
 * restores the original path. A report lives both as a saved entity in the folder and as result
 * rows in the database, so after the delete the test checks both.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests.RangeResearch
{
    // The range research window's report list over a data folder of its own (reports are saved
    // entities) and the imported hands.
    [Collection("DataDirectory")]
    public class RangeResearchWindowTests : IDisposable
    {
        /// <summary>
        /// Captured when the field is initialised, before the constructor switches the folder, so
        /// Dispose can restore it.
        /// </summary>
        private readonly string dataDirectory = DirectoryHelper.DataDirectory;
        private readonly ImportedHands hands;

        public RangeResearchWindowTests()
        {
            DirectoryHelper.DataDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Workflow.RegisterInstance(new Repository<RangeReport>());
            hands = new ImportedHands();
        }

        public void Dispose()
        {
            hands.Dispose();
            // The temporary folder is deleted before the path is switched back, since
            // DeleteIfExists is given the current folder.
            DirectoryHelper.DeleteIfExists(DirectoryHelper.DataDirectory);
            DirectoryHelper.DataDirectory = dataDirectory;
        }

        [Fact]
        public void NewReport_OpensWithItsStoredResult_AndDeletingItRemovesItsFileAndRow()
        {
            var window = new RangeResearchViewModel { NewReportName = "Everyone" };
            window.NewReport();
            // The choice is saved into the report at once.
            window.OpenedReport.GameType = ConfigGameTypes.I.FindGameType(ImportedHands.GameTypeId);
            var report = window.SelectedReport;
            // The build of the editor's Build command, which needs WPF's CommandManager.
            hands.BuildAndSave(report, new RangeReportBuildObserver(3));

            window.OpenReport(window.SelectedReport);
            var opened = window.OpenedReport;
            // Selecting the result is done before reading its StatisticsViewData.
            opened.Result.IsSelected = true;

            // A fresh repository sees the report with the chosen game type, so NewReport and the
            // GameType setter saved it.
            Assert.Equal(("Everyone", ImportedHands.GameTypeId), new Repository<RangeReport>().ListObjects.Select(x => (x.Name, x.GameTypeOptionId)).Single());
            Assert.True(opened.HasReportResult);
            Assert.StartsWith("3/3 players found, 3/3 players loaded\nBuilt ", opened.BuildProgressResult);
            // The 6 hands are the three players' two each, and the 2 calls of the first raise are
            // both Villain2's.
            Assert.Equal((6, 2), (opened.Result.StatisticsViewData.HandsCount, opened.Result.StatisticsViewData.GameTypeStatData.GetStatData(hands.CallFirstRaise.Id).Cases));
            Assert.Equal(ImportedHands.GameTypeId, opened.Result.StatisticsViewData.GameTypeOption.Id);

            // Deleting clears the stored result, the saved entity, the window's list and the
            // opened report.
            window.DeleteReport();

            Assert.False(hands.Service.HasData(report.Id));
            Assert.Empty(new Repository<RangeReport>().ListObjects);
            Assert.Empty(window.Reports);
            Assert.Null(window.OpenedReport);
        }
    }
}
