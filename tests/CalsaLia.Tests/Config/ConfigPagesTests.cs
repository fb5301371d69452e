/*
 * Checks that configuration pages keep their edits away from the live settings until Save, and
 * that after Save both the live object and a fresh Load show them. Every test runs through
 * InTempDataDirectory, which points DirectoryHelper.DataDirectory at a new random folder under the
 * temp path, so Save and Load touch only that folder. Each test follows the same order: edit the
 * page, assert the live object is unchanged, call Save, then check the live object and a newly
 * loaded instance.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace CalsaLia.Tests.Config
{
    // Each page edits a copy of its settings; Save hands the edits to the live settings (I) and
    // the file, and not before.
    [Collection("DataDirectory")]
    public class ConfigPagesTests
    {
        private static void InTempDataDirectory(Action test)
        {
            var dataDirectory = DirectoryHelper.DataDirectory;
            DirectoryHelper.DataDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                test();
            }
            finally
            {
                // The finally block runs even when an assertion throws, so a failing test still
                // deletes its folder and gives later tests the old data directory back.
                DirectoryHelper.DeleteIfExists(DirectoryHelper.DataDirectory);
                DirectoryHelper.DataDirectory = dataDirectory;
            }
        }

        [Fact]
        public void HudDataViewPageSavesItsEditsIntoTheLiveSettingsOnlyOnSave()
        {
            InTempDataDirectory(() =>
            {
                var live = ConfigHudDataView.I;
                // The live value is set to 5 before the page is built, so seeing 5 after the
                // page's edit to 0 shows the page did not write through.
                live.MinOppsToShowAutoVsHero = 5;
                var page = new ConfigHudDataViewViewModel(new ConfigHudDataView().Load());
                page.ShowAutoVsHero = !live.ShowAutoVsHero;
                page.MinOppsToShowAutoVsHero = 0;
                var expectedShow = page.ShowAutoVsHero;

                Assert.Equal(5, live.MinOppsToShowAutoVsHero);
                Assert.NotEqual(expectedShow, live.ShowAutoVsHero);

                page.Save();

                Assert.Equal(expectedShow, live.ShowAutoVsHero);
                // A saved 0 is written and read back, not left at a default.
                var reloaded = new ConfigHudDataView { MinOppsToShowAutoVsHero = 9 }.Load();
                Assert.Equal(0, reloaded.MinOppsToShowAutoVsHero);
                Assert.Equal(expectedShow, reloaded.ShowAutoVsHero);
            });
        }

        [Fact]
        public void HudPageBoundToItsCopySavesEveryValueOfTheCopy()
        {
            InTempDataDirectory(() =>
            {
                var live = ConfigHudGeneral.I;
                var page = new ConfigViewModelBase<ConfigHudGeneral>();
                var expected = !live.HideHudIfFolded;
                page.Model.HideHudIfFolded = expected;

                Assert.NotSame(live, page.Model);
                Assert.NotEqual(expected, live.HideHudIfFolded);

                page.Save();

                Assert.Equal(expected, live.HideHudIfFolded);
                Assert.Equal(expected, new ConfigHudGeneral().Load().HideHudIfFolded);
            });
        }

        [Fact]
        public void PreflopChartsPageSavesItsColourRangesAndHandGroups()
        {
            InTempDataDirectory(() =>
            {
                var live = ConfigPreflopDiagram.I;
                var liveRight = live.RaiseColorRanges[0].Range.Right;
                var page = new ConfigPreflopDiagramViewModel();
                // The first colour range's right bound is moved 10 below the live value; after the
                // reload, the range is expected to be 0 to liveRight - 10, so its left bound stays
                // at 0.
                page.RaiseColorRanges.Items[0].Range.Right = liveRight - 10;
                page.RaiseColorRanges.Items[0].ColorPicker.SelectedColor = "Blue";
                page.ActionProfitRanges.AddCommand.Execute(null);
                // The new hand group is reached with Last(), so the test expects AddCommand to
                // append it at the end of Items.
                page.ActionProfitRanges.Items.Last().Hands = "AA, KK";

                Assert.Equal(liveRight, live.RaiseColorRanges[0].Range.Right);

                page.Save();

                Assert.Equal(liveRight - 10, live.RaiseColorRanges[0].Range.Right);
                var reloaded = new ConfigPreflopDiagram().Load();
                // The saved lists replace the default ones instead of adding to them.
                Assert.Equal(live.RaiseColorRanges.Count, reloaded.RaiseColorRanges.Count);
                Assert.Equal(new Range(0, liveRight - 10), reloaded.RaiseColorRanges[0].Range);
                Assert.Equal("Blue", reloaded.RaiseColorRanges[0].Color);
                Assert.Equal("AA, KK", reloaded.ActionProfitRanges.Last().Hands);
            });
        }

        [Fact]
        public void GameTypesPageEditsAConfiguredGameType()
        {
            InTempDataDirectory(() =>
            {
                var live = ConfigGameTypes.I;
                // Id 9001 marks the added option, so the finally block can take it out of the
                // shared live list even when an assertion fails.
                var option = new GameTypeOption { Id = 9001, Name = "NL cash" };
                option.GameType.IsNoLimit = true;
                option.GameType.IsCash = true;
                live.GameTypes.Add(option);
                try
                {
                    // The option is saved so that the file holds it too before the page is built.
                    live.Save();
                    var page = new ConfigGameTypesViewModel();
                    var gameType = page.GameTypes.Single(x => ((GameTypeOption)x.Parent).Id == 9001);
                    // Setting IsLimit and IsTourney on the page's copy is expected to clear
                    // IsNoLimit and IsCash there, while the live option stays no-limit until Save.
                    gameType.IsLimit = true;
                    gameType.IsTourney = true;
                    // The page's HasStraddle is expected to come back as HasStraddlePoster on the
                    // saved game type.
                    gameType.HasStraddle = true;
                    // Only the right bound is set here; the saved range is expected to be 2 to 6,
                    // so the left bound of 2 does not come from this test.
                    gameType.TableSizeRange.Right = 6;

                    Assert.False(gameType.IsNoLimit);
                    Assert.False(gameType.IsCash);
                    Assert.True(option.GameType.IsNoLimit);

                    page.Save();

                    var saved = new ConfigGameTypes().Load().GameTypes.Single(x => x.Id == 9001).GameType;
                    Assert.True(saved.IsLimit && saved.IsTourney && saved.HasStraddlePoster);
                    Assert.False(saved.IsNoLimit || saved.IsCash);
                    Assert.Equal(new Range(2, 6), saved.TableSizeRange);
                    Assert.True(live.GameTypes.Single(x => x.Id == 9001).GameType.IsLimit);
                }
                finally
                {
                    live.GameTypes.RemoveAll(x => x.Id == 9001);
                }
            });
        }
    }
}
