using System;
using System.Collections.Generic;
using System.IO;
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
    }
}
