using ProtoBuf;

namespace ZenreVex.Model
{
    // What a stat page item or a table cell holds. The kinds are named here, not in ModelModule:
    // protobuf-net reads them when it first meets a content, and one of them has WPF-typed
    // fields, which the tests under Mono cannot load.
    [ProtoContract]
    [ProtoInclude(100, typeof(TextCellContent))]
    [ProtoInclude(101, typeof(StatCellContent))]
    [ProtoInclude(102, typeof(StatsTable))]
    [ProtoInclude(103, typeof(HandsCounterCellContent))]
    [ProtoInclude(104, typeof(BadgeCellContent))]
    public abstract class ProtoObject
    {
    }
}
