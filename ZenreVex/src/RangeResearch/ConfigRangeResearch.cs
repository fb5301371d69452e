/*
 * Holds one protobuf-serialized setting, a report popup profile id, behind a shared instance
 * loaded on first access of I.
 */
using Common;
using ProtoBuf;

namespace ZenreVex.RangeResearch
{
    [ProtoContract]
    public class ConfigRangeResearch : SingleFileObject<ConfigRangeResearch>
    {
        static ConfigRangeResearch _i;

        [ProtoMember(1)]
        public int ReportPopupProfileId;

        public static ConfigRangeResearch I { get => _i ?? (_i = new ConfigRangeResearch().Load()); }
    }
}
