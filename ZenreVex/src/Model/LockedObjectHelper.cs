/*
 * Saves and loads entities as encrypted protobuf files marked by a locked extension, and loads
 * other files as plain proto objects. The key and IV used for loading live in static fields. When
 * a load fails, both fields switch between the current and obsolete pair and the read is retried
 * once. The switched pair then stays in place for later loads.
 */
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZenreVex.Model
{
    public class LockedObjectHelper
    {
        /// <summary>
        /// Starts as the current pair; LoadLockedEntity may swap this field to the obsolete pair.
        /// </summary>
        private static byte[] _Key = PacksProvider.Key;
        private static byte[] _IV = PacksProvider.IV;

        public static string SaveLockedEntity<T>(T entity, string dir)
            where T : MultiEntity
        {
            DirectoryHelper.CreateIfNotExists(dir);

            string filePath = Path.Combine(
                dir,
                SavingByNameIdService.GetFileName(entity.Name, entity.Id, PathsProvider.GetExtensionLocked<T>()));

            // Saving always encrypts with the current pair, whatever the static fields hold.
            File.WriteAllBytes(filePath, ProtoHelper.SerializeToBytes(entity).Encrypt(PacksProvider.Key, PacksProvider.IV));

            return filePath;
        }

        public static T LoadLockedEntity<T>(string path)
        {
            try
            {
                return ProtoHelper.Deserialize<T>(File.ReadAllBytes(path).Decrypt(_Key, _IV));
            }
            catch (FileNotFoundException)
            {
                // A missing file is rethrown without trying the other key.
                throw;
            }
            catch (System.Exception)
            {
                _Key = _Key == PacksProvider.Key ? PacksProvider.KeyObsolete : PacksProvider.Key;
                _IV = _IV == PacksProvider.IV ? PacksProvider.IVObsolete : PacksProvider.IV;

                // try again with the other key
                return ProtoHelper.Deserialize<T>(File.ReadAllBytes(path).Decrypt(_Key, _IV));
            }
        }

        public static T DecryptAndLoad<T>(string path)
        {
            // Paths with the locked extension are decrypted; any other path is loaded as a plain
            // proto object.
            if (path.EndsWith(PathsProvider.GetExtensionLocked<T>()))
                return LoadLockedEntity<T>(path);

            return new SaveLoadObjectProto().LoadObject<T>(path);
        }

        public static IEnumerable<string> GetMultiEntityFiles<T>(string dir, SearchOption searchOption)
        {
            // Union also drops any path that both searches return.
            return Directory.GetFiles(dir, "*" + PathsProvider.GetExtensionLocked<T>(), searchOption)
                            .Union(Directory.GetFiles(dir, "*" + PathsProvider.GetExtension<T>(), searchOption));
        }
    }
}
