using System;
using System.IO;
using System.Windows;
using ProtoBuf.Meta;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public static class ModelModule
    {
        private static readonly object sync = new object();
        private static bool isProtoMetadataLoaded;

        /// <summary>
        /// Tells protobuf-net which subtypes a stored MultiEntity may be, and how a Rect is
        /// stored (the kinds of cell content are named on ProtoObject). Runs before anything is
        /// serialised; later calls do nothing.
        /// </summary>
        public static void LoadProtoMetadata()
        {
            lock (sync)
            {
                if (isProtoMetadataLoaded)
                    return;
                var model = RuntimeTypeModel.Default;
                var multiEntity = model[typeof(MultiEntity)];
                multiEntity.AddSubType(100, typeof(HudProfile));
                multiEntity.AddSubType(101, typeof(PopupProfile));
                multiEntity.AddSubType(102, typeof(Filter));
                multiEntity.AddSubType(103, typeof(ExpressionStat));
                multiEntity.AddSubType(104, typeof(Badge));
                multiEntity.AddSubType(105, typeof(PlayerAlias));
                multiEntity.AddSubType(106, typeof(RangeResearch.RangeReport));

                // ActionInFilter by its fields alone: protobuf-net reading the whole class would load
                // the WPF types of its description methods, which the tests under Mono lack.
                model.Add(typeof(ActionInFilter), false)
                     .Add(1, nameof(ActionInFilter.Type))
                     .Add(2, nameof(ActionInFilter.Pars))
                     .Add(3, nameof(ActionInFilter.IsPlayersAction))
                     .Add(5, nameof(ActionInFilter.StatRanges))
                     .Add(6, nameof(ActionInFilter.IsStatRangesAppliedToLeftVillains))
                     .Add(7, nameof(ActionInFilter.PlayerId))
                     .Add(8, nameof(ActionInFilter.PositionsUpdated))
                     .AddField(4, nameof(ActionInFilter.PositionsDeprecated)).IsRequired = true;

                model.Add(typeof(Rect), false).SetSurrogate(typeof(RectSurrogate));
                isProtoMetadataLoaded = true;
            }
        }

        /// <summary>
        /// Deletes the pack entities of type T that LockConfig marked to be removed unless the
        /// pack was purchased. The licence answers name no purchased pack, so each marked entity
        /// goes.
        /// </summary>
        public static void RemoveHighlyLockedMultiEntities<T>() where T : MultiEntity
        {
            var dir = PathsProvider.GetAbsoluteDir<T>();
            if (!Directory.Exists(dir))
                return;

            foreach (var file in Directory.GetFiles(dir, "*" + PathsProvider.GetExtensionLocked<T>(), SearchOption.AllDirectories))
            {
                try
                {
                    if (LockedObjectHelper.LoadLockedEntity<T>(file).ShouldBeRemovedIfNotPurchased)
                    {
                        File.Delete(file);
                        LogSessions.Main.LogMessage("Removed not purchased " + typeof(T).Name + " " + file);
                    }
                }
                catch (Exception e)
                {
                    LogSessions.Main.LogException("Can't read locked " + typeof(T).Name + " " + file, e);
                }
            }
        }
    }
}
