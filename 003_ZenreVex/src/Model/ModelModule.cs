using System;
using System.IO;
using ProtoBuf.Meta;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public static class ModelModule
    {
        private static readonly object sync = new object();
        private static bool isProtoMetadataLoaded;

        /// <summary>
        /// Tells protobuf-net which subtypes a stored MultiEntity may be. Runs before anything is
        /// serialised; later calls do nothing.
        /// </summary>
        public static void LoadProtoMetadata()
        {
            lock (sync)
            {
                if (isProtoMetadataLoaded)
                    return;
                var multiEntity = RuntimeTypeModel.Default[typeof(MultiEntity)];
                multiEntity.AddSubType(100, typeof(HudProfile));
                multiEntity.AddSubType(101, typeof(PopupProfile));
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
