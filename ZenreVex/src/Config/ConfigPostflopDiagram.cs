using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    // How the postflop diagram of a stat popup looks.
    [ProtoContract]
    public class ConfigPostflopDiagram : SingleFileObject<ConfigPostflopDiagram>
    {
        static ConfigPostflopDiagram _i;

        public static ConfigPostflopDiagram I { get => _i ?? (_i = new ConfigPostflopDiagram().Load()); }

        [ProtoMember(1, IsRequired = true)]
        public double WeakHandsPercentFontSize = 12;

        [ProtoMember(2, IsRequired = true)]
        public double HandsCountFontSize = 10;

        [ProtoMember(3)]
        public string HandsCountForeground = "White";

        // The bars from the strongest group to the weakest take these colours in turn.
        public static readonly string[] GroupColors = { "#FF2E7D32", "#FF558B2F", "#FF9E9D24", "#FFF9A825", "#FFEF6C00", "#FFC62828" };
    }
}
