using System.IO;
using CalsaLia.PokerMasterCore.Services;
using Common;
using ProtoBuf;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Settings of the PokerMaster capture.
    /// </summary>
    [ProtoContract]
    public class ConfigPokerMaster : SingleFileObject<ConfigPokerMaster>, IPokerMasterSettings
    {
        static ConfigPokerMaster _i;

        public static ConfigPokerMaster I { get => _i ?? (_i = new ConfigPokerMaster().Load()); }

        /// <summary>
        /// Set once the licence server reports a PokerMaster subscription for this user.
        /// </summary>
        [ProtoMember(1)]
        public bool IsRelevantToUser { get; set; }

        [ProtoMember(2, IsRequired = true)]
        public int CapturePort { get; set; } = 47701;

        // Where the live hands are saved as hand-history text, and what their table names get in
        // front in that text.
        [ProtoMember(3)]
        public string HhDirectory { get; set; } = Path.Combine(DirectoryHelper.DataDirectory, "HandHistories");

        [ProtoMember(4)]
        public string TableNamePrefix { get; set; } = "PM ";
    }
}
