using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    // How stat values and their opportunities are shown in the HUD and the popups.
    [ProtoContract]
    public class ConfigDataViewGeneral : SingleFileObject<ConfigDataViewGeneral>
    {
        static ConfigDataViewGeneral _i;

        public static ConfigDataViewGeneral I { get => _i ?? (_i = new ConfigDataViewGeneral().Load()); }

        // Values up to this one are shown with one decimal.
        [ProtoMember(1, IsRequired = true)]
        public double MaxValueToDisplayOneDecimal = 10;

        [ProtoMember(2, IsRequired = true)]
        public bool Display99InsteadOf100 = true;

        [ProtoMember(3, IsRequired = true)]
        public double OppsFontSize = 9;

        [ProtoMember(4)]
        public string OppsForegroundBrush = "Gray";

        // A stat's opportunities are shown beside it while they are at most this many.
        [ProtoMember(5, IsRequired = true)]
        public int MaxOppsToShowOpps = 100;

        [ProtoMember(6, IsRequired = true)]
        public double StatOpacityInCaseOfSmallSample = 0.5;

        [ProtoMember(7, IsRequired = true)]
        public bool IsOpportunitiesInScopes = true;

        // A stat with fewer opportunities is drawn with StatOpacityInCaseOfSmallSample.
        [ProtoMember(8, IsRequired = true)]
        public int MaxOppsToEnableStatOpacity = 10;
    }
}
