using System;
using System.Diagnostics;
using System.IO;
using Common.CompositeEvents;
using ProtoBuf;

namespace Common
{
    // Settings object kept in one protobuf file per type under the program's data folder.
    [Serializable]
    public class SingleFileObject<T> where T : SingleFileObject<T>, new()
    {
        private static string FilePath => Path.Combine(DirectoryHelper.DataDirectory, "Settings", typeof(T).Name + ".bin");

        // Reads the saved values into this instance and returns it; without a file the instance
        // keeps its defaults. An unreadable file gives a fresh default instance.
        public T Load()
        {
            if (!File.Exists(FilePath))
                return (T)this;
            try
            {
                using (var stream = File.OpenRead(FilePath))
                    return Serializer.Merge(stream, (T)this);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Can't load {0}: {1}", FilePath, ex.Message);
                return new T();
            }
        }

        public void Save()
        {
            DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(FilePath));
            new SaveLoadObjectProto().SaveObject(FilePath, (T)this);
            Workflow.EventAggregator.GetEvent<SingletonChanged<T>>().Publish((T)this);
        }
    }
}
