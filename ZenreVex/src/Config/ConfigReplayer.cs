using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [ProtoContract]
    public class ConfigReplayer : SingleFileObject<ConfigReplayer>
    {
        static ConfigReplayer _i;

        public static ConfigReplayer I { get => _i ?? (_i = new ConfigReplayer().Load()); }

        // HUD panels moved over the replayer move on the real tables too, and the other way round.
        [ProtoMember(1)]
        public bool SynscronizeHUDWithRealGame { get; set; }
    }
}
