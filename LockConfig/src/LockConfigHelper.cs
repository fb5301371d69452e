/*
 * Builds a pack folder in the working directory from the user's filters, expression stats, HUD
 * profiles and popup profiles. Each kind is scanned from its source directory, loaded through the
 * proto loader, stamped with the pack id and name, adjusted by the options, and written under the
 * pack folder with its relative subpath kept. Filters and expression stats are always encrypted
 * with the pack key and IV; HUD and popup profiles are encrypted only when RemoveIfNotPurchased is
 * set. Proto metadata must be loaded before any object is read. The counts written per kind come
 * back as a LockConfigResult.
 */
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LockConfig
{
    public class LockConfigHelper
    {
        public static LockConfigResult LockConfig(LockConfigOptions options)
        {
            // The folder name is the pack name followed by the pack id in square brackets, under
            // Environment.CurrentDirectory.
            var packDir =
                $@"{Environment.CurrentDirectory}\{options.PackName}[{options.PackId}]";

            // Deleting first means output from a previous run with the same name and id cannot mix
            // with this run's files.
            DirectoryHelper.DeleteIfExists(packDir);

            // The relative dirs are joined by plain concatenation, with no separator added here.
            var filterOutputDir =
                $@"{packDir}{PathsProvider.GetRelativeDir<Filter>()}";
            var expressionOutputDir =
                $@"{packDir}{PathsProvider.GetRelativeDir<ExpressionStat>()}";
            var hudOutputDir =
                $@"{packDir}{PathsProvider.GetRelativeDir<HudProfile>()}";
            var popupOutputDir =
                $@"{packDir}{PathsProvider.GetRelativeDir<PopupProfile>()}";

            // Only the filter root is created up front; every other output directory is created
            // per file, just before its write.
            DirectoryHelper.CreateIfNotExists(filterOutputDir);

            // Needed before any LoadObject or SerializeToBytes call below.
            ModelModule.LoadProtoMetadata();

            var filtersLocked = 0;
            // Dedup is by Id, so when two source files share an Id, the one Directory.GetFiles
            // returns first is used. That order is not guaranteed.
            var filterIds = new HashSet<int>();
            var filterNames = Directory.GetFiles(PathsProvider.GetAbsoluteDir<Filter>(), "*" +
                    PathsProvider.GetExtension<Filter>(), SearchOption.AllDirectories);
            for (int i = 0; i < filterNames.Length; i++)
            {
                var filterName = filterNames[i];
                var filter = new SaveLoadObjectProto().LoadObject<Filter>(filterName);
                if (filter == null)
                    continue;
                // Base and already-locked filters are left out of the pack.
                if (filter.IsBase || filter.IsLocked || filterIds.Contains(filter.Id))
                    continue;
                filter.PackId = options.PackId;
                filter.PackName = options.PackName;
                if (options.HideFiltersInEditor)
                    filter.IsHiddenInEditor = true;
                // The limits are added only when a value was given; a null option leaves
                // HandOptions unchanged.
                if (options.MaxBb != null)
                    filter.HandOptions.Add(HandOptionParameters.MaxBbAmount, options.MaxBb.Value);
                if (options.MaxBuyIn != null)
                    filter.HandOptions.Add(HandOptionParameters.MaxBuyInAmount, options.MaxBuyIn.Value);
                if (options.HideAutoDescriptions)
                    filter.IsAutoDescriptionHidden = true;
                // Maps the source path into the pack folder and swaps in the locked extension, so
                // subfolders are kept.
                var encryptedFileName = GetEncryptedFileName<Filter>(filterName, filterOutputDir);
                // Needed because the source may sit in a nested subfolder that has no counterpart
                // in the output yet.
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(encryptedFileName));
                // The filter is serialized to proto bytes, then encrypted, and written raw.
                File.WriteAllBytes(encryptedFileName,
                    ClientServerCommon.SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(filter),
                        PacksProvider.Key, PacksProvider.IV));
                filterIds.Add(filter.Id);
                filtersLocked++;
            }

            // This list does two jobs: dedup by Id and, through its Count, the number returned as
            // ExpressionStatsLocked. Contains is a linear scan.
            var expressionStatsLocked = new List<int>();
            var expressionStatNames = Directory.GetFiles(PathsProvider.GetAbsoluteDir<ExpressionStat>(), "*" +
                        PathsProvider.GetExtension<ExpressionStat>(), SearchOption.AllDirectories);
            for (int i = 0; i < expressionStatNames.Length; i++)
            {
                var expressionStatName = expressionStatNames[i];
                var expressionStat = new SaveLoadObjectProto().LoadObject<ExpressionStat>(expressionStatName);
                if (expressionStat == null || expressionStat.IsBase || expressionStat.IsLocked ||
                    expressionStatsLocked.Contains(expressionStat.Id))
                    continue;
                expressionStat.PackId = options.PackId;
                expressionStat.PackName = options.PackName;
                // Uses the filter switch, because HideExpressionStatsInEditor only mirrors
                // HideFiltersInEditor.
                if (options.HideExpressionStatsInEditor)
                    expressionStat.IsHiddenInEditor = true;
                var encryptedFileName =
                    GetEncryptedFileName<ExpressionStat>(expressionStatName, expressionOutputDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(encryptedFileName));
                File.WriteAllBytes(encryptedFileName,
                    ClientServerCommon.SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(expressionStat),
                        PacksProvider.Key, PacksProvider.IV));
                expressionStatsLocked.Add(expressionStat.Id);
            }

            var hudProfilesLocked = 0;
            var hudProfileIds = new HashSet<int>();
            var hudProfileNames = Directory.GetFiles(PathsProvider.GetAbsoluteDir<HudProfile>(), "*" +
                        PathsProvider.GetExtension<HudProfile>(), SearchOption.AllDirectories);
            for (int i = 0; i < hudProfileNames.Length; i++)
            {
                var hudProfileName = hudProfileNames[i];
                var hudProfile = new SaveLoadObjectProto().LoadObject<HudProfile>(hudProfileName);
                if (hudProfile == null || hudProfile.IsBase || hudProfile.IsLocked ||
                    hudProfileIds.Contains(hudProfile.Id))
                    continue;
                hudProfile.PackId = options.PackId;
                hudProfile.PackName = options.PackName;
                // Hiding the whole profile takes precedence. Display options are hidden only when
                // the profile itself stays visible.
                if (options.HideHudsPopupsInEditor)
                    hudProfile.IsHiddenInEditor = true;
                else if (options.HideDisplayOptionsInHudEditor)
                {
                    // Both cells and stat page items are flagged, so each place where display
                    // options appear is covered.
                    hudProfile.Popup.GetAllCells().ForEach(x =>
                    {
                        x.IsDisplayOptionsHidden = true;
                    });
                    hudProfile.Popup.GetAllStatPageItems().ForEach(x =>
                    {
                        x.IsDisplayOptionsHidden = true;
                    });
                }
                // String Replace changes every occurrence of the absolute source dir. For a source
                // dir D, the file D\x\p.E maps to hudOutputDir\x\p.E.
                var hudProfileOutputName = hudProfileName.Replace(PathsProvider.GetAbsoluteDir<HudProfile>(), hudOutputDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(hudProfileOutputName));
                // With this option the profile is flagged, renamed to the locked extension and
                // encrypted. Otherwise it is saved through SaveObject with its original extension,
                // and ShouldBeRemovedIfNotPurchased is left unset.
                if (options.RemoveIfNotPurchased)
                {
                    hudProfile.ShouldBeRemovedIfNotPurchased = true;
                    hudProfileOutputName =
                        hudProfileOutputName.Replace(PathsProvider.GetExtension<HudProfile>(),
                            PathsProvider.GetExtensionLocked<HudProfile>());
                    File.WriteAllBytes(hudProfileOutputName,
                        ClientServerCommon.SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(hudProfile),
                            PacksProvider.Key, PacksProvider.IV));
                }
                else
                    new SaveLoadObjectProto().SaveObject(hudProfileOutputName, hudProfile);
                hudProfileIds.Add(hudProfile.Id);
                hudProfilesLocked++;
            }

            // Same flow as the HUD loop, applied to popup profiles and written under
            // popupOutputDir.
            var popupProfileIds = new HashSet<int>();
            var popupProfilesLocked = 0;
            var popupProfileNames = Directory.GetFiles(PathsProvider.GetAbsoluteDir<PopupProfile>(), "*" +
                                PathsProvider.GetExtension<PopupProfile>(), SearchOption.AllDirectories);
            for (int i = 0; i < popupProfileNames.Length; i++)
            {
                var popupProfileName = popupProfileNames[i];
                var popupProfile = new SaveLoadObjectProto().LoadObject<PopupProfile>(popupProfileName);
                if (popupProfile == null)
                    continue;
                // Base and already-locked profiles are skipped, as in the other loops.
                if (popupProfile.IsBase || popupProfile.IsLocked) 
                    continue;
                if (popupProfileIds.Contains(popupProfile.Id))
                    continue;
                popupProfile.PackId = options.PackId;
                popupProfile.PackName = options.PackName;
                // As for HUDs, HideHudsPopupsInEditor wins over HideDisplayOptionsInHudEditor.
                if (options.HideHudsPopupsInEditor)
                    popupProfile.IsHiddenInEditor = true;
                else if (options.HideDisplayOptionsInHudEditor)
                {
                    popupProfile.Popup.GetAllCells().ForEach(x =>
                    {
                        x.IsDisplayOptionsHidden = true;
                    });
                    popupProfile.Popup.GetAllStatPageItems().ForEach(x =>
                    {
                        x.IsDisplayOptionsHidden = true;
                    });
                }
                var popupProfileOutputName = popupProfileName.Replace(PathsProvider.GetAbsoluteDir<PopupProfile>(), popupOutputDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(popupProfileOutputName));

                // Without this option the popup is stored through SaveObject rather than encrypted
                // here, keeping its normal extension.
                if (options.RemoveIfNotPurchased)
                {
                    popupProfile.ShouldBeRemovedIfNotPurchased = true;
                    popupProfileOutputName = popupProfileOutputName.Replace(PathsProvider.GetExtension<PopupProfile>(),
                        PathsProvider.GetExtensionLocked<PopupProfile>());
                    File.WriteAllBytes(popupProfileOutputName,
                        ClientServerCommon.SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(popupProfile),
                            PacksProvider.Key, PacksProvider.IV));
                }
                else
                    new SaveLoadObjectProto().SaveObject(popupProfileOutputName, popupProfile);
                popupProfileIds.Add(popupProfile.Id);
                popupProfilesLocked++;
            }

            // The counts include only objects written in this run, not those skipped as null,
            // base, locked or duplicate.
            return new LockConfigResult()
            {
                FiltersLocked = filtersLocked,
                HudProfilesLocked = hudProfilesLocked,
                PopupProfilesLocked = popupProfilesLocked,
                ExpressionStatsLocked = expressionStatsLocked.Count
            };
        }

        /// <summary>
        /// Maps a source path into outputDir and swaps the extension. For absolute dir D, extension
        /// E and locked extension L, D\a\f.E becomes outputDir\a\f.L. Both replacements act on
        /// every match in the path, not only on the prefix or the suffix.
        /// </summary>
        public static string GetEncryptedFileName<T>(string initialFileName, string outputDir) where T : MultiEntity
        {
            return initialFileName.Replace(PathsProvider.GetAbsoluteDir<T>(), outputDir)
                .Replace(PathsProvider.GetExtension<T>(), PathsProvider.GetExtensionLocked<T>());
        }
    }

    /// <summary>
    /// Options read once by LockConfig; PackId and PackName are stamped onto every object written.
    /// </summary>
    public class LockConfigOptions
    {
        public string PackId;
        public string PackName;
        /// <summary>
        /// When null, no MaxBbAmount hand option is added to the filters.
        /// </summary>
        public double? MaxBb;
        public double? MaxBuyIn;
        public bool HideHudsPopupsInEditor = false;
        public bool HideFiltersInEditor = false;
        /// <summary>
        /// Expression stats have no switch of their own; they are hidden exactly when filters are.
        /// </summary>
        public bool HideExpressionStatsInEditor => HideFiltersInEditor;
        /// <summary>
        /// Has no effect when HideHudsPopupsInEditor is true, because that check comes first.
        /// </summary>
        public bool HideDisplayOptionsInHudEditor = false;
        public bool HideAutoDescriptions = false;
        /// <summary>
        /// Switches HUD and popup output from SaveObject to encrypted files with the locked
        /// extension.
        /// </summary>
        public bool RemoveIfNotPurchased = false;
    }

    /// <summary>
    /// Counts of written objects per kind, filled at the end of LockConfig.
    /// </summary>
    public class LockConfigResult
    {
        public int FiltersLocked;
        public int PopupProfilesLocked;
        public int HudProfilesLocked;
        public int ExpressionStatsLocked;
    }
}
