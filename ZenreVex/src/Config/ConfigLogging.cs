using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Which of the chattier log sessions write; LogSessions applies these switches. The switches
    /// that default to true are required, so a saved false is written and read back.
    /// </summary>
    [ProtoContract]
    public class ConfigLogging : SingleFileObject<ConfigLogging>
    {
        static ConfigLogging _i;

        public static ConfigLogging I { get => _i ?? (_i = new ConfigLogging().Load()); }

        [ProtoMember(1)]
        public bool EnableHudLogging;

        [ProtoMember(2, IsRequired = true)]
        public bool EnableAutoImportLogging = true;

        [ProtoMember(3, IsRequired = true)]
        public bool EnableDatabaseLogging = true;

        [ProtoMember(4)]
        public bool IsPokerMasterLoggingEnabled;
    }
}
