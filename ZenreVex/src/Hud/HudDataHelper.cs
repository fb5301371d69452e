/*
 * Builds the HudData that a HUD is drawn from for a hand, either at the hand's start or after an
 * action, and picks the game type and its HUD profile. Both public entry points pass everything to
 * one builder and differ only in the initial-state flag it stores.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
    public static class HudDataHelper
    {
        public static HudData GetHudDataOnHandStart(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced log,
            List<string> playersInTableStatsMode, GameTypeOption gameTypeOption = null, ReplayerViewModel replayerViewModel = null)
        {
            return GetHudData(hand, handSource, playerOnPrefferedSeat, log, playersInTableStatsMode, gameTypeOption, replayerViewModel, true);
        }

        public static HudData GetHudDataOnActionInHand(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced log,
            List<string> playersInTableStatsMode, GameTypeOption gameTypeOption = null, ReplayerViewModel replayerViewModel = null)
        {
            return GetHudData(hand, handSource, playerOnPrefferedSeat, log, playersInTableStatsMode, gameTypeOption, replayerViewModel, false);
        }

        /// <summary>
        /// Null when there is nothing to lay a HUD out on: no hand, no player in it, or no game type
        /// with a HUD profile. Without a given game type the one last chosen for the HUD is used,
        /// else the first configured.
        /// </summary>
        private static HudData GetHudData(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced log,
            List<string> playersInTableStatsMode, GameTypeOption gameTypeOption, ReplayerViewModel replayerViewModel, bool isInitialHandState)
        {
            // Both checks run first, so the First() fallback for the preferred seat below always
            // finds a player.
            if (hand == null || hand.Players.Count == 0)
                return null;

            // Example: with no option passed and nothing used in the HUD before, the first
            // configured game type is used. With no game types at all the option stays null, and
            // ?. skips the profile lookup.
            gameTypeOption = gameTypeOption ?? ConfigGameTypes.I.PreviousGameTypesInHud.FirstOrDefault() ?? ConfigGameTypes.I.GameTypes.FirstOrDefault();
            var hudProfile = gameTypeOption?.HudProfileId.GetEntity<HudProfile>();
            // A null here covers both a missing game type and a profile id that GetEntity does not
            // resolve. The warning names the hand, so the log shows which hand was left without a
            // HUD.
            if (hudProfile == null)
            {
                log.LogWarning($"No HUD profile for the game type of hand #{hand.GameNumber}");
                return null;
            }

            return new HudData
            {
                Hand = hand,
                HandSource = handSource,
                PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? hand.Players.First(),
                PlayersInTableStatsMode = playersInTableStatsMode,
                ReplayerViewModel = replayerViewModel,
                IsInitialHandState = isInitialHandState,
                GameTypeOption = gameTypeOption,
                HudProfile = hudProfile,
                HudPopupProxy = Workflow.Get<HudProfileProxyProvider>().GetProxy(hudProfile.Id)
            };
        }
    }
}
