using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    // Where the hand-sharing service listens: the link button of the hand plot posts hands there.
    [ProtoContract]
    public class ConfigHandShare : SingleFileObject<ConfigHandShare>
    {
        static ConfigHandShare _i;

        public static ConfigHandShare I { get => _i ?? (_i = new ConfigHandShare().Load()); }

        [ProtoMember(1)]
        public string Host { get; set; } = "127.0.0.1";

        [ProtoMember(2)]
        public int Port { get; set; } = 47702;
    }
}
