using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Common
{
    // protobuf-net helpers. Serializing and cloning go by the object's runtime type, so a value
    // held in a base-typed variable keeps its own contract.
    public static class ProtoHelper
    {
        public static byte[] SerializeToBytes<T>(this T obj)
        {
            using (var stream = new MemoryStream())
            {
                RuntimeTypeModel.Default.Serialize(stream, (object)obj);
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(byte[] data)
        {
            using (var stream = new MemoryStream(data))
                return Serializer.Deserialize<T>(stream);
        }

        public static T CloneByProto<T>(this T obj)
        {
            return (T)RuntimeTypeModel.Default.DeepClone((object)obj);
        }
    }
}
