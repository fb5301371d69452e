using System.IO;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;

namespace CalsaLia.Tests.Model
{
    [Collection("DataDirectory")]
    public class RepositoryTests
    {
        [Fact]
        public void SavedEntitiesAreReadBackAndPackEntitiesAreSavedLocked()
        {
            ModelModule.LoadProtoMetadata();
            var dataDirectory = DirectoryHelper.DataDirectory;
            DirectoryHelper.DataDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                var stats = new Repository<ExpressionStat>();
                var stat = new ExpressionStat { Id = IdHelper.GenerateUniqueId(), Name = "3bet/fold", Expression = "[3bet] - [Fold to 4bet]" };
                stats.AddObject(stat);
                stats.SaveObject(stat);
                var pack = new ExpressionStat { Id = 5, Name = "Pack stat", Expression = "[VPIP]", PackId = "7", ShouldBeRemovedIfNotPurchased = true };
                stats.SaveObject(pack);

                Assert.Single(stats.ListObjects);
                var read = new Repository<ExpressionStat>().ListObjects;
                Assert.Equal(2, read.Count);
                var readStat = read.Find(x => x.Id == stat.Id);
                Assert.Equal("[3bet] - [Fold to 4bet]", readStat.Expression);
                Assert.False(readStat.IsLocked);
                Assert.True(read.Find(x => x.Id == 5).IsLocked);
                Assert.Single(Directory.GetFiles(PathsProvider.GetAbsoluteDir<ExpressionStat>(), "*.expressionstatlocked"));

                // The start removes the pack entities of packs that were not purchased.
                ModelModule.RemoveHighlyLockedMultiEntities<ExpressionStat>();
                Assert.Equal(new[] { stat.Id }, new Repository<ExpressionStat>().ListObjects.ConvertAll(x => x.Id));
            }
            finally
            {
                DirectoryHelper.DeleteIfExists(DirectoryHelper.DataDirectory);
                DirectoryHelper.DataDirectory = dataDirectory;
            }
        }
    }
}
