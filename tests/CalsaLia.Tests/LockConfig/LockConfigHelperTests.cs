/*
 * Tests packing a user's saved entities into a locked pack. Each test gets its own temporary root:
 * DataDirectory points at its "data" folder as the source, and "work" serves as the current
 * directory where the pack folder is created. Save writes entities there through protobuf, Lock
 * runs LockConfigHelper, and ReadPack points DataDirectory at the pack folder and reads one entity
 * back with Repository. Dispose restores DataDirectory and deletes the root.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using LockConfig;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;

namespace CalsaLia.Tests.LockConfig
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel; this matters because DataDirectory is
    /// static and both this class and RepositoryTests change it.
    /// </summary>
    [Collection("DataDirectory")]
    public class LockConfigHelperTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this keeps the value from before
        /// the test for Dispose to restore.
        /// </summary>
        private readonly string _dataDirectory = DirectoryHelper.DataDirectory;
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own random root.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string _work;

        public LockConfigHelperTests()
        {
            ModelModule.LoadProtoMetadata();
            _work = Path.Combine(_root, "work");
            Directory.CreateDirectory(_work);
            // Only the path is set; no source folder exists until Save or a test creates one,
            // which the last test relies on.
            DirectoryHelper.DataDirectory = Path.Combine(_root, "data");
        }

        public void Dispose()
        {
            DirectoryHelper.DataDirectory = _dataDirectory;
            DirectoryHelper.DeleteIfExists(_root);
        }

        // The pack folder as LockConfig names it under the working directory ('\' is part of
        // the name under Mono).
        private string PackDir => $@"{_work}\Pro[7]";

        // Popups stay empty: protobuf-net reading a stat page item's content loads WPF types,
        // which Mono lacks, so the display-options path over cells is not reached here.
        private static void Save<T>(T entity, string subDir = "") where T : MultiEntity
        {
            // The file name is the entity's Name plus its type's extension, so two entities of one
            // type get separate files only when their names differ.
            var dir = Path.Combine(PathsProvider.GetAbsoluteDir<T>(), subDir);
            DirectoryHelper.CreateIfNotExists(dir);
            new SaveLoadObjectProto().SaveObject(Path.Combine(dir, entity.Name + PathsProvider.GetExtension<T>()), entity);
        }

        /// <summary>
        /// The current directory is process-wide; the finally block puts it back even when
        /// LockConfig throws, as in the last test.
        /// </summary>
        private LockConfigResult Lock(LockConfigOptions options)
        {
            var currentDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = _work;
            try
            {
                return LockConfigHelper.LockConfig(options);
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
            }
        }

        /// <summary>
        /// DataDirectory stays on the pack folder until Dispose, and Single fails unless the pack
        /// holds exactly one entity of the type.
        /// </summary>
        private T ReadPack<T>() where T : MultiEntity
        {
            DirectoryHelper.DataDirectory = PackDir;
            return new Repository<T>().ListObjects.Single();
        }

        [Fact]
        public void PacksTheUsersEntitiesLockedAndTheProgramReadsThemBackAsThePacks()
        {
            Save(new Filter { Id = 1, Name = "f" });
            Save(new Filter { Id = 1, Name = "same id" });
            Save(new Filter { Id = 2, Name = "base", IsBase = true });
            Save(new Filter { Id = 3, Name = "other pack", PackId = "5" });
            Save(new ExpressionStat { Id = 4, Name = "e", Expression = "[VPIP]" }, "sub");
            Save(new ExpressionStat { Id = 8, Name = "base", IsBase = true });
            Save(new HudProfile { Id = 5, Name = "h", Popup = new Popup() });
            Save(new PopupProfile(new Popup()) { Id = 6, Name = "p" });
            Save(new PopupProfile(new Popup()) { Id = 9, Name = "other pack", PackId = "5" });

            var result = Lock(new LockConfigOptions
            {
                PackId = "7", PackName = "Pro", MaxBb = 0.5, HideFiltersInEditor = true, HideAutoDescriptions = true,
                HideDisplayOptionsInHudEditor = true, RemoveIfNotPurchased = true
            });

            // One of each type is packed. Of the four filters, the two with Id 1 count once, and
            // the base one and the one from pack "5" are left out. The base stat and the other
            // pack's popup profile are left out the same way.
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { result.FiltersLocked, result.ExpressionStatsLocked, result.HudProfilesLocked, result.PopupProfilesLocked });
            var filter = ReadPack<Filter>();
            Assert.Equal(1, filter.Id);
            Assert.True(filter.IsLocked && filter.IsHiddenInEditor && filter.IsAutoDescriptionHidden);
            Assert.Equal(new[] { "7", "Pro" }, new[] { filter.PackId, filter.PackName });
            // A null MaxBuyIn adds no option.
            Assert.Equal(0.5, filter.HandOptions.Single().Value);
            Assert.Equal(HandOptionParameters.MaxBbAmount, filter.HandOptions.Single().Key);
            // The packed filter file takes the locked extension.
            Assert.Single(Directory.GetFiles(Path.Combine(PackDir, "Filters"), "*.filterlocked", SearchOption.AllDirectories));
            var stat = ReadPack<ExpressionStat>();
            Assert.True(stat.IsLocked && stat.IsHiddenInEditor && stat.PackId == "7");
            Assert.Equal("[VPIP]", stat.Expression);
            // The stat's "sub" folder is kept inside the pack.
            Assert.True(File.Exists(Path.Combine(PackDir, "ExpressionStats", "sub", "e.expressionstatlocked")));
            // HideHudsPopupsInEditor was not set here, so the profiles are not hidden; the next
            // test sets it.
            foreach (var profile in new MultiEntity[] { ReadPack<HudProfile>(), ReadPack<PopupProfile>() })
                Assert.True(profile.IsLocked && profile.ShouldBeRemovedIfNotPurchased && !profile.IsHiddenInEditor);
            Assert.Single(Directory.GetFiles(Path.Combine(PackDir, "PopupProfiles"), "p.popupprofilelocked"));
        }

        [Fact]
        public void ProfilesArePackedPlainlyUnlessRemovedIfNotPurchasedAndAnEarlierPackIsWiped()
        {
            // Empty source folders keep the helper from failing on them; the HudProfiles folder
            // comes from Save.
            foreach (var dir in new[] { "Filters", "ExpressionStats", "PopupProfiles" })
                Directory.CreateDirectory(Path.Combine(DirectoryHelper.DataDirectory, dir));
            Save(new HudProfile { Id = 5, Name = "h", Popup = new Popup() });
            Directory.CreateDirectory(Path.Combine(PackDir, "Filters"));
            // A leftover file from an earlier pack, sitting in the pack's Filters folder.
            File.WriteAllText(Path.Combine(PackDir, "Filters", "earlier.filterlocked"), "");

            var result = Lock(new LockConfigOptions { PackId = "7", PackName = "Pro", HideHudsPopupsInEditor = true, HideDisplayOptionsInHudEditor = true });

            Assert.Equal(new[] { 0, 1 }, new[] { result.FiltersLocked, result.HudProfilesLocked });
            // The earlier file is gone and nothing replaces it, since no filters were saved.
            Assert.Empty(Directory.GetFiles(Path.Combine(PackDir, "Filters")));
            // Without RemoveIfNotPurchased the profile keeps its plain extension, yet it still
            // reads back locked.
            Assert.True(File.Exists(Path.Combine(PackDir, "HudProfiles", "h.hudprofile")));
            var profile = ReadPack<HudProfile>();
            Assert.True(profile.IsLocked && profile.IsHiddenInEditor && !profile.ShouldBeRemovedIfNotPurchased);
        }

        [Fact]
        public void AMissingSourceFolderFails()
        {
            Save(new Filter { Id = 1, Name = "f" });

            // Only the Filters source folder exists, so the helper meets a missing folder for
            // another type.
            Assert.Throws<DirectoryNotFoundException>(() => Lock(new LockConfigOptions { PackId = "7", PackName = "Pro" }));
        }
    }
}
