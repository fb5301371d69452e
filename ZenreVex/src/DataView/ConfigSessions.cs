using Common;
using ProtoBuf;
using ZenreVex.DataView.Reports;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // The sessions window's settings: the player or alias shown last, the period, the cash or
    // tournament list, and each list's filter bar.
    [ProtoContract]
    public class ConfigSessions : SingleFileObject<ConfigSessions>
    {
        static ConfigSessions _i;

        public static ConfigSessions I { get => _i ?? (_i = new ConfigSessions().Load()); }

        [ProtoMember(1)]
        public NicknameRoom? LastSelectedPlayer;

        [ProtoMember(2)]
        public int LastSelectedAliasId;

        [ProtoMember(3)]
        public ReportDateRange DateRange = new ReportDateRange();

        [ProtoMember(4)]
        public bool IsTourniesSessionsSelected;

        [ProtoMember(5)]
        public ReportFiltersStateInfo CashFiltersState = new ReportFiltersStateInfo();

        [ProtoMember(6)]
        public ReportFiltersStateInfo TourneyFiltersState = new ReportFiltersStateInfo();
    }
}
