/*
 * Checks how GetMainPopupData picks what the main statistics popup shows for one player. The test
 * registers two popup profiles and swaps the configured game types for two that both point at the
 * second profile. It then builds player statistics by hand, with counts per game type for the
 * player and for the hero against him. Each call gets a fresh StatisticsViewContext, which the
 * method fills with the chosen popup profile and main-popup settings besides returning the data.
 * The configured game types are copied first and put back in the finally block.
 */
using System;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Popups
{
    // StatisticsPopupService.ShowMainPopup opens the window on what GetMainPopupData picks.
    [Collection("DataDirectory")]
    public class MainPopupDataTests
    {
        private static readonly NicknameRoom Villain = "Villain".ToNicknameRoom(Rooms.PokerStars);

        [Fact]
        public void MainPopup_PicksTheStatisticsTheGameTypeAndThePopupProfileOfThePlayer()
        {
            var first = new PopupProfile { Id = 9201 };
            var profile = new PopupProfile { Id = 9202 };
            var profiles = new Repository<PopupProfile>();
            profiles.ListObjects.AddRange(new[] { first, profile });
            // Registering this repository makes it the one profiles are resolved from until it is
            // replaced further down.
            Workflow.RegisterInstance(profiles);
            var cash = new GameTypeOption { Id = 9203, PopupProfileId = 9202 };
            var tourney = new GameTypeOption { Id = 9204, PopupProfileId = 9202 };
            var saved = ConfigGameTypes.I.GameTypes.ToList();
            ConfigGameTypes.I.GameTypes.Clear();
            ConfigGameTypes.I.GameTypes.AddRange(new[] { cash, tourney });
            try
            {
                // The counts are 2 hands in 9203 and 5 in 9204 for the player, and 3 hero hands
                // against him in 9204; these numbers decide the picks below.
                var psd = new PlayerStatisticsData { Player = Villain };
                psd.GetOrCreateGameTypeData(9203).HandsCount = 2;
                psd.GetOrCreateGameTypeData(9204).HandsCount = 5;
                psd.GetOrCreateHerosGameTypeData(9204).HandsCount = 3;

                // No game type asked for: the one the player played most, with its profile.
                var context = new StatisticsViewContext();
                var data = StatisticsPopupService.GetMainPopupData(Villain.Nickname, Villain.Room, null, context, null, psd);
                // With no game type given, 9204 wins because 5 hands beat 2, and its
                // PopupProfileId 9202 selects the second profile.
                Assert.Same(tourney, data.GameTypeOption);
                Assert.Equal((5, Villain), (data.HandsCount, data.Player));
                Assert.Same(psd.GetGameTypeDataFull(9204), data.GameTypeStatData);
                Assert.Same(profile, context.PopupProfile);
                Assert.True(context.IsMainPopup);
                Assert.NotNull(context.FilterStatDataEventAggregator);

                // The hero's statistics in his hands against the player.
                var heroContext = new StatisticsViewContext { IsHerosStatisticsMode = true, HeroPlayer = "Hero".ToNicknameRoom(Rooms.PokerStars) };
                // In hero mode the hand count and stat data come from the hero's record for the
                // same game type, so 3 rather than 5.
                var heroData = StatisticsPopupService.GetMainPopupData(Villain.Nickname, Villain.Room, null, heroContext, null, psd);
                Assert.Equal(3, heroData.HandsCount);
                Assert.Same(psd.GetHerosGameTypeDataFull(9204), heroData.GameTypeStatData);
                // Hero mode without a HeroPlayer throws InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => StatisticsPopupService.GetMainPopupData(Villain.Nickname, Villain.Room, null,
                    new StatisticsViewContext { IsHerosStatisticsMode = true }, null, psd));

                // The table's statistics, none kept yet: an empty record, in the first game type.
                var tableData = StatisticsPopupService.GetMainPopupData(Villain.Nickname, Villain.Room, null, new StatisticsViewContext { IsTableStatsMode = true });
                Assert.Equal((Villain, 0), (tableData.Psd.Player, tableData.HandsCount));
                Assert.Same(cash, tableData.GameTypeOption);

                // A game type without a popup profile takes the first stored one; with none stored
                // nothing opens.
                var bareContext = new StatisticsViewContext();
                // A blank GameTypeOption has no popup profile id, so the context gets the first
                // profile in the repository, 9201.
                StatisticsPopupService.GetMainPopupData(Villain.Nickname, Villain.Room, new GameTypeOption(), bareContext, null, psd);
                Assert.Same(first, bareContext.PopupProfile);
                // The empty repository replaces the one registered above and leaves no profile to
                // fall back on, so the call returns null.
                Workflow.RegisterInstance(new Repository<PopupProfile>());
                Assert.Null(StatisticsPopupService.GetMainPopupData(Villain.Nickname, Villain.Room, new GameTypeOption(), new StatisticsViewContext(), null, psd));
            }
            finally
            {
                ConfigGameTypes.I.GameTypes.Clear();
                ConfigGameTypes.I.GameTypes.AddRange(saved);
            }
        }
    }
}
