/*
 * Opens a player's main statistics popup and assembles the data it shows. GetMainPopupData picks
 * the statistics, notes, game type and profile and prepares the shared context. ShowMainPopup
 * validates the nickname and gets that data, then reuses an open main popup for the player or
 * closes unpinned ones and opens a new one. ReopenMainPopup replaces a player's open main popup
 * and keeps its screen position. The services are resolved once, in the static constructor.
 */
using System;
using System.Linq;
using System.Windows;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class StatisticsPopupService
    {
        private static readonly PsdCache psdCache;
        private static readonly TablesPsdCache tablesPsdCache;
        private static readonly PlayerNotesProvider playerNotesProvider;
        private static readonly IProfileForGametypeProvider profileForGametypeProvider;

        static StatisticsPopupService()
        {
            psdCache = Workflow.Get<PsdCache>();
            tablesPsdCache = Workflow.Get<TablesPsdCache>();
            playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
            profileForGametypeProvider = Workflow.Get<IProfileForGametypeProvider>();
        }

        public void ShowPopupEditorPreview()
        {
        }

        public static void ReopenMainPopup(MainPopupViewModel mainPopupViewModel, GameTypeOption gameType, int profileId,
            bool isHerosStatisticsMode = false)
        {
            // Cloned so the new profile and mode do not change the context held by the old popup's
            // view model.
            var context = mainPopupViewModel.Context.Clone();
            context.PopupProfile = profileId.GetEntity<PopupProfile>();
            context.IsHerosStatisticsMode = isHerosStatisticsMode;

            var popupWindow = AppWindowsHelper.FindWindow(x => PopupHelper.GetIsMainPopup(x) && PopupHelper.GetPlayer(x).Equals(mainPopupViewModel.Data.Player));
            // The position is read before closing so the replacement can be placed where the old
            // window was.
            var location = new Point(popupWindow.Left, popupWindow.Top);
            popupWindow.Close();

            var newPopup = ShowMainPopup(mainPopupViewModel.Nickname, mainPopupViewModel.Data.Player.Room, gameType,
                context, mainPopupViewModel.Data.CurrentHand);
            // The default Point is (0, 0), so a window sitting exactly at the screen's top-left
            // counts as having no saved position and keeps its default placement.
            if (newPopup is not null && !location.Equals(new Point()))
            {
                newPopup.Left = location.X;
                newPopup.Top = location.Y;
            }
        }

        public static Window ShowMainPopup(string nickname, Rooms room, GameTypeOption gameType,
            StatisticsViewContext context, Hand currentHand = null, PlayerStatisticsData psd = null, bool closeOtherPopupOnPlayer = false)
        {
            // A null, empty or whitespace nickname shows a dialog and yields null instead of a
            // window.
            if (string.IsNullOrWhiteSpace(nickname))
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog("Undefined player nickname");
                return null;
            }

            var data = GetMainPopupData(nickname, room, gameType, context, currentHand, psd);
            if (data == null)
                return null;
            var player = data.Player;

            // Windows are checked in order. Main popups of other players met first are closed
            // unless pinned. The first one for this player is activated and returned, unless
            // closeOtherPopupOnPlayer is set, in which case it is closed too. Example: windows A
            // (other player) then B (this player) give A closed if unpinned and B returned.
            foreach (Window window in Application.Current.Windows)
            {
                if (PopupHelper.GetIsMainPopup(window))
                {
                    var windowPlayer = PopupHelper.GetPlayer(window);
                    if (windowPlayer.Equals(player) && !closeOtherPopupOnPlayer)
                    {
                        window.Activate();
                        return window;
                    }

                    PinableWindowHelper.CloseIfNotPinned(window);
                }
            }

            return ManualPopupHelper.OpenMainPopup(data, context, context.PopupProfile, 0);
        }

        /// <summary>
        /// The statistics, game type and popup profile the main popup shows for the player; null
        /// when no profile is available. Sets the context's flags and event hubs.
        /// </summary>
        public static StatisticsViewData GetMainPopupData(string nickname, Rooms room, GameTypeOption gameType,
            StatisticsViewContext context, Hand currentHand = null, PlayerStatisticsData psd = null)
        {
            var player = nickname.ToNicknameRoom(room);
            // Statistics are taken from the psd argument first. Otherwise, in table stats mode,
            // they come from the context's table statistics or an empty set for this player, and
            // outside that mode from the cache.
            if (psd is null)
            {
                if (context.IsTableStatsMode)
                {
                    psd = context.TablePsd;
                    if (psd is null)
                    {
                        psd = new PlayerStatisticsData() { Player = player };
                    }
                }
                else
                {
                    psd = psdCache.GetPsd(player);
                }
            }
            var notes = playerNotesProvider.GetNotes(player);

            // The game type falls back from the argument to the player's major game type, then the
            // first configured one, then a default-constructed option.
            var resultGametype = gameType ?? ConfigGameTypes.I.FindGameType(psd.GetMajorGameTypeId()) ?? ConfigGameTypes.I.FirstGameType ?? new GameTypeOption();
            context.IsMainPopup = true;
            context.IsAssignedPopup = false;
            context.IsStatsPopup = false;
            // A profile already on the context, such as one set by ReopenMainPopup, is kept over
            // the game type's profile.
            if (context.PopupProfile == null)
            {
                context.PopupProfile = resultGametype.PopupProfile;
            }

            if (context.IsHerosStatisticsMode)
            {
                // Hero mode needs a real hero player; a default NicknameRoom throws before any
                // profile fallback runs.
                if (Equals(context.HeroPlayer, new NicknameRoom()))
                {
                    throw new InvalidOperationException("Hero player should be determined in hero's statistics mode");
                }
            }

            if (context.PopupProfile == null)
            {
                LogSessions.Main.LogWarning("StatosticsPopupService.ShowMainPopup: No PopupProfile for gametype = " + resultGametype);
                // Falls back to the first stored profile; with none stored the method returns null
                // and no popup opens.
                context.PopupProfile = Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
                if (context.PopupProfile == null)
                    return null;
            }

            // Existing hubs are kept so windows sharing this context keep sharing events; only
            // missing ones are created.
            context.FilterStatDataEventAggregator = context.FilterStatDataEventAggregator ?? new FiltersDataChangedEventAggregator();
            context.DisplayDataEventAggregator = context.DisplayDataEventAggregator ?? new DisplayDataChangedEventAggregator();
            context.BadgeActivatedEventAggregator = context.BadgeActivatedEventAggregator ?? new PlayerBadgeActivatedEventAggregator();
            context.BadgeDeactivatedEventAggregator = context.BadgeDeactivatedEventAggregator ?? new PlayerBadgeDeactivatedEventAggregator();
            context.ExpressionEventAggregator = context.ExpressionEventAggregator ?? new ExpressionStatChangedEventAggregator();

            // Hand count and game type data come from the hero-specific getters in hero mode, both
            // keyed by the resolved game type's id.
            return new StatisticsViewData
            {
                CurrentHand = currentHand,
                GameTypeOption = resultGametype,
                Psd = psd,
                HandsCount = context.IsHerosStatisticsMode ? psd.GetHerosHandsCount(resultGametype.Id) : psd.GetHandsCount(resultGametype.Id),
                GameTypeStatData = context.IsHerosStatisticsMode ? psd.GetHerosGameTypeDataFull(resultGametype.Id) : psd.GetGameTypeDataFull(resultGametype.Id),
                PlayerNotes = notes,
                FilterIdsWithNotes = notes.GetFilterIdsWithNotes()
            };
        }
    }
}
