/*
 * Tests that Repository saves entities to protobuf files under DataDirectory and reads them back,
 * and that pack entities are saved locked. It also checks that unpurchased pack entities are
 * removed at start, and that a Filter with steps and hand options survives a protobuf round trip.
 */
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Model
{
    /// <summary>
    /// Shares the collection with LockConfigHelperTests, so the two never change the static
    /// DataDirectory at the same time.
    /// </summary>
    [Collection("DataDirectory")]
    public class RepositoryTests
    {
        [Fact]
        public void SavedEntitiesAreReadBackAndPackEntitiesAreSavedLocked()
        {
            // Proto metadata is loaded before any save or read in each test.
            ModelModule.LoadProtoMetadata();
            var dataDirectory = DirectoryHelper.DataDirectory;
            // A fresh temp folder, which the finally block puts back.
            DirectoryHelper.DataDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                var stats = new Repository<ExpressionStat>();
                var stat = new ExpressionStat { Id = IdHelper.GenerateUniqueId(), Name = "3bet/fold", Expression = "[3bet] - [Fold to 4bet]" };
                stats.AddObject(stat);
                // AddObject puts the stat in this repository's list and SaveObject writes its
                // file. The pack stat is only written, so this repository lists one entity while a
                // new one reads two from disk.
                stats.SaveObject(stat);
                var pack = new ExpressionStat { Id = 5, Name = "Pack stat", Expression = "[VPIP]", PackId = "7", ShouldBeRemovedIfNotPurchased = true };
                stats.SaveObject(pack);

                Assert.Single(stats.ListObjects);
                var read = new Repository<ExpressionStat>().ListObjects;
                Assert.Equal(2, read.Count);
                var readStat = read.Find(x => x.Id == stat.Id);
                Assert.Equal("[3bet] - [Fold to 4bet]", readStat.Expression);
                Assert.False(readStat.IsLocked);
                // A PackId makes the saved entity locked, and its file takes the locked extension.
                Assert.True(read.Find(x => x.Id == 5).IsLocked);
                Assert.Single(Directory.GetFiles(PathsProvider.GetAbsoluteDir<ExpressionStat>(), "*.expressionstatlocked"));

                // The start removes the pack entities of packs that were not purchased.
                ModelModule.RemoveHighlyLockedMultiEntities<ExpressionStat>();
                // Only the user's stat survives, since the pack stat was marked
                // ShouldBeRemovedIfNotPurchased.
                Assert.Equal(new[] { stat.Id }, new Repository<ExpressionStat>().ListObjects.ConvertAll(x => x.Id));
            }
            finally
            {
                // The argument is the temp folder only until the next line restores the old path,
                // so deleting must come first.
                DirectoryHelper.DeleteIfExists(DirectoryHelper.DataDirectory);
                DirectoryHelper.DataDirectory = dataDirectory;
            }
        }

        [Fact]
        public void AFilterKeepsItsHandOptionsAndStepsThroughProtobuf()
        {
            ModelModule.LoadProtoMetadata();
            // PackId "7" makes the filter read back locked.
            var filter = new Filter { Id = 21, Name = "Squeeze", PackId = "7" };
            filter.HandOptions.Add(HandOptionParameters.MaxBbAmount, 2);
            filter.PreflopActions.Add(ActionInFilter.Build().Villain.Raise.With(ActionParameters.AmountInBBLeft, 2.5).Build());
            filter.PreflopActions.Add(new ActionInFilter(ActionTypes.Call, false) { Positions = Positions.BTN | Positions.CO, PlayerId = 3 });
            filter.PreflopActions[1].StatRanges.Add(new FilterStatRange { FilterId = 9, Range = new Range(10, 30) });
            filter.RiverActions.Add(new ActionInFilter(ActionTypes.Fold, true));

            // CloneByProto copies through protobuf, so every field checked below has passed
            // through serialization.
            var read = filter.CloneByProto();

            Assert.Equal(21, read.Id);
            Assert.True(read.IsLocked);
            // The value saved under MaxBbAmount reads back under BBHiddenRight.
            Assert.Equal(2, read.HandOptions[HandOptionParameters.BBHiddenRight]);
            Assert.Equal(2.5, read.PreflopActions[0].Pars[ActionParameters.AmountInBBLeft]);
            Assert.True(read.PreflopActions[0].IsVillainsAction && read.PreflopActions[0].IsRaise);
            // The step had no positions set, so PositionsUpdated stays null.
            Assert.Null(read.PreflopActions[0].PositionsUpdated);
            Assert.Equal(Positions.BTN | Positions.CO, read.PreflopActions[1].Positions);
            Assert.Equal(3, read.PreflopActions[1].PlayerId);
            Assert.Equal(new Range(10, 30), read.PreflopActions[1].StatRanges.Single().Range);
            Assert.True(read.RiverActions.Single().IsPlayersAction);
            // An unused street's list reads back empty.
            Assert.Empty(read.FlopActions);
        }
    }
}
