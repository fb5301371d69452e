using System;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // Where and how statistics are shown: in a table's HUD, a popup or a report.
    public class StatisticsViewContext
    {
        public bool IsHud { get; set; }

        // The HUD's table; null outside a HUD.
        public TableHudManager TableHudManager { get; set; }

        public bool IsMainPopup { get; set; }

        public bool IsAssignedPopup { get; set; }

        public bool IsStatsPopup { get; set; }

        // Without an active trial or subscription, stats that depend on the board or hole cards
        // show "--" and only the first two colour ranges apply.
        public bool IsRestrictionsApplied { get; set; } = !IsLicenceActive();

        public bool IsRangeResearchReport { get; set; }

        // The player's statistics at this table only (TablePsd) instead of all his hands.
        public bool IsTableStatsMode { get; set; }

        // The hero's statistics in his hands against the player.
        public bool IsHerosStatisticsMode { get; set; }

        public NicknameRoom HeroPlayer { get; set; }

        public PlayerStatisticsData TablePsd { get; set; }

        public PopupProfile PopupProfile { get; set; }

        // Shared by the popups opened from one another.
        public FiltersDataChangedEventAggregator FilterStatDataEventAggregator { get; set; }

        public DisplayDataChangedEventAggregator DisplayDataEventAggregator { get; set; }

        public PlayerBadgeActivatedEventAggregator BadgeActivatedEventAggregator { get; set; }

        public PlayerBadgeDeactivatedEventAggregator BadgeDeactivatedEventAggregator { get; set; }

        public ExpressionStatChangedEventAggregator ExpressionEventAggregator { get; set; }

        // The licence answers name no purchased pack, so the entities of a pack stay locked.
        public bool IsPackPurchased(string packId)
        {
            return false;
        }

        public StatisticsViewContext Clone()
        {
            return (StatisticsViewContext)MemberwiseClone();
        }

        public StatisticsViewContext Clone(params Action<StatisticsViewContext>[] modifiers)
        {
            var clone = Clone();
            foreach (var modifier in modifiers)
                modifier(clone);
            return clone;
        }

        private static bool IsLicenceActive()
        {
            var decryptor = LicenseProvider.Decryptor;
            return LicenseProvider.TrialInfoAnswer?.TrialInfo(decryptor)?.IsActive == true
                   || LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(decryptor)?.IsActive == true;
        }
    }
}
