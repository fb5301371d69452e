using ProtoBuf;

namespace ZenreVex.Model
{
    // A stat the user writes as a formula over other stats.
    [ProtoContract]
    public class ExpressionStat : MultiEntity
    {
        [ProtoMember(1)]
        public string Expression;
    }
}
