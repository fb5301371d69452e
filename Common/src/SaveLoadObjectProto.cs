/*
 * Saves and loads objects as protobuf files through protobuf-net.
 */
using System;
using System.Diagnostics;
using System.IO;
using ProtoBuf;

namespace Common
{
    public class SaveLoadObjectProto
    {
        // A missing or unreadable file gives null, so callers skip it.
        public T LoadObject<T>(string path)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                    return Serializer.Deserialize<T>(stream);
            }
            catch (Exception ex)
            {
                // Any failure, whether a missing file or bad content, is logged as a Trace warning
                // that holds only the exception message.
                Trace.TraceWarning("Can't load {0}: {1}", path, ex.Message);
                return default(T);
            }
        }

        public void SaveObject<T>(string path, T obj)
        {
            // Unlike LoadObject, which never throws, saving lets exceptions through, for example
            // when the folder is missing. An existing file is replaced.
            File.WriteAllBytes(path, obj.SerializeToBytes());
        }
    }
}
