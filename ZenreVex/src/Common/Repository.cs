using System;
using System.Collections.Generic;
using System.IO;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    // The saved entities of type T, read once from their folder: plain and pack (locked) files.
    public class Repository<T> where T : MultiEntity
    {
        public Repository()
        {
            var dir = PathsProvider.GetAbsoluteDir<T>();
            if (!Directory.Exists(dir))
                return;

            foreach (var file in LockedObjectHelper.GetMultiEntityFiles<T>(dir, SearchOption.AllDirectories))
            {
                try
                {
                    var entity = LockedObjectHelper.DecryptAndLoad<T>(file);
                    if (entity != null)
                        ListObjects.Add(entity);
                }
                catch (Exception e)
                {
                    LogSessions.Main.LogException("Can't read " + typeof(T).Name + " " + file, e);
                }
            }
        }

        public List<T> ListObjects { get; } = new List<T>();

        public void AddObject(T entity)
        {
            if (!ListObjects.Contains(entity))
                ListObjects.Add(entity);
        }

        // Takes the entity out of the list and deletes its files, plain and locked.
        public void DeleteObject(T entity)
        {
            ListObjects.Remove(entity);
            var dir = PathsProvider.GetAbsoluteDir<T>();
            if (!Directory.Exists(dir))
                return;

            foreach (var file in LockedObjectHelper.GetMultiEntityFiles<T>(dir, SearchOption.AllDirectories))
            {
                if (Path.GetFileNameWithoutExtension(file).EndsWith("_" + entity.Id))
                    File.Delete(file);
            }
        }

        // A pack entity is written encrypted, as the pack brought it, so that the start's removal
        // of entities of packs not purchased finds it too.
        public void SaveObject(T entity)
        {
            var dir = PathsProvider.GetAbsoluteDir<T>();
            if (entity.IsLocked)
            {
                LockedObjectHelper.SaveLockedEntity(entity, dir);
                return;
            }

            DirectoryHelper.CreateIfNotExists(dir);
            new SaveLoadObjectProto().SaveObject(Path.Combine(dir, SavingByNameIdService.GetFileName(entity.Name, entity.Id, PathsProvider.GetExtension<T>())), entity);
        }
    }
}
