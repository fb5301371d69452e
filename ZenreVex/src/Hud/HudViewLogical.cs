using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Entities;
using ZenreVex.Hud.Controls;
using ZenreVex.Hud.Controls.StatPageItems;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    // Logical tree of one table's HUD: the menu, the showdown board, and per seat the HUD
    // profile's stat page items with the statistics of the player sitting there and a showdown
    // view, placed over the table's prescaled client area and shifted by the offsets the user
    // dragged them by. A showdown view joins the tree once it has cards to show.
    public class HudViewLogical : FrameworkElementLogical
    {
        // Places before the user's offsets, as shares of the prescaled client area; a place is
        // the top-left corner of its panel.
        private static readonly Point MenuPlace = new Point(0.01, 0.01);
        private static readonly Point BoardPlace = new Point(0.42, 0.4);
        // The seats go clockwise round this ellipse, the preferred seat at the bottom.
        private static readonly Point SeatsCentre = new Point(0.45, 0.42);
        private static readonly Size SeatsRadius = new Size(0.4, 0.34);

        private readonly HudTableArea _hudTableArea;
        private readonly ShowdownHudBoardViewLogical _boardView;
        private readonly List<ShowdownHudSeatViewLogical> _seatViews = new List<ShowdownHudSeatViewLogical>();
        private HudData _hudData;
        private ShowdownHudInfo _showdownHudInfo;

        public HudViewLogical(HudData hudData, HudTableArea hudTableArea, TableHudManager tableHudManager)
        {
            _hudData = hudData;
            _hudTableArea = hudTableArea;
            var context = new StatisticsViewContext
            {
                IsHud = true,
                TableHudManager = tableHudManager,
                HeroPlayer = hudData.Hand.HeroPlayer?.Nickname.ToNicknameRoom(hudData.Hand.Room) ?? default(NicknameRoom)
            };
            var hand = hudData.Hand;
            int hudProfileId = hudData.GameTypeOption.HudProfileId;

            HudDeltaParams GetDeltaParams(int seatNmb, string itemName) => new HudDeltaParams
            {
                Room = hand.Room,
                TableSize = hand.TableSize,
                HudProfileId = hudProfileId,
                SeatNmb = seatNmb,
                ItemName = itemName,
                IsReplayer = tableHudManager.IsReplayer
            };

            var menuParams = GetDeltaParams(-1, "Menu");
            var menu = new HudMenuLogical(context)
            {
                GameType = hudData.GameTypeOption,
                HudProfileId = hudProfileId,
                TableHwnd = tableHudManager.TableHwnd,
                IsReplayer = tableHudManager.IsReplayer,
                SwitchProfileDialogObserver = tableHudManager,
                HudDeltaParams = menuParams
            };
            Place(menu, menuParams, MenuPlace);
            Children.Add(menu);

            var boardParams = GetDeltaParams(-1, "ShowdownBoard");
            _boardView = new ShowdownHudBoardViewLogical(context, boardParams);
            Place(_boardView, boardParams, BoardPlace);

            // Some rooms number seats beyond the table size, so every seated player gets a view.
            int seatsCount = Math.Max(hand.TableSize, hand.Players.Select(x => x.SeatNmb).DefaultIfEmpty(0).Max());
            int offset = (hudData.PlayerOnPrefferedSeat?.SeatNmb ?? 1) - 1;
            var items = hudData.HudProfile?.Popup?.GetAllStatPageItems() ?? new List<StatPageItem>();
            for (int seatNmb = 1; seatNmb <= seatsCount; seatNmb++)
            {
                int relativeSeatNmb = SeatNmbHelper.Offset(seatNmb, seatsCount, offset);
                double angle = Math.PI / 2 + 2 * Math.PI * (relativeSeatNmb - 1) / seatsCount;
                var seatPlace = new Point(
                    SeatsCentre.X + SeatsRadius.Width * Math.Cos(angle),
                    SeatsCentre.Y + SeatsRadius.Height * Math.Sin(angle));
                var seatParams = GetDeltaParams(relativeSeatNmb, "ShowdownSeat");
                var seatView = new ShowdownHudSeatViewLogical(context, seatParams, seatNmb);
                Place(seatView, seatParams, seatPlace);
                _seatViews.Add(seatView);

                var player = hand.Players.FirstOrDefault(x => x.SeatNmb == seatNmb && !x.IsSittingOut);
                if (player == null)
                    continue;
                var data = GetViewData(player, hudData);
                for (int i = 0; i < items.Count; i++)
                {
                    if (!StatPageViewLogical.IsShown(items[i].DisplayOptions, data))
                        continue;
                    var itemParams = GetDeltaParams(relativeSeatNmb, "StatPageItem" + i);
                    var panel = new StatPageItemViewLogical(items[i], data, context, itemParams);
                    Place(panel, itemParams, seatPlace, items[i].Bounds.TopLeft);
                    Children.Add(panel);
                }
            }

            if (hudData.ShowdownHudInfo != null)
                HandleShowdownHudInfoChanged(hudData.ShowdownHudInfo);
        }

        // The player's statistics in the HUD's game type, read from the database on the first
        // request and kept up to date by the auto-import.
        private static StatisticsViewData GetViewData(PlayerInHand player, HudData hudData)
        {
            var nicknameRoom = player.Nickname.ToNicknameRoom(hudData.Hand.Room);
            var psd = Workflow.Get<PsdCache>().GetPsd(nicknameRoom);
            var notes = Workflow.Get<PlayerNotesProvider>().GetNotes(nicknameRoom);
            int gameTypeId = hudData.GameTypeOption.Id;
            return new StatisticsViewData
            {
                Psd = psd,
                CurrentHand = hudData.Hand,
                GameTypeOption = hudData.GameTypeOption,
                HandsCount = psd.GetHandsCount(gameTypeId),
                GameTypeStatData = psd.GetGameTypeDataFull(gameTypeId),
                PlayerNotes = notes,
                FilterIdsWithNotes = notes.GetFilterIdsWithNotes()
            };
        }

        public override FrameworkElement GetRootView()
        {
            return new Grid();
        }

        // The grid stays; ManualTreeHelper adds and removes the views of changed children.
        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            return rootView;
        }

        public void Update(HudData hudData)
        {
            _hudData = hudData;
            if (hudData.ShowdownHudInfo != null && hudData.ShowdownHudInfo != _showdownHudInfo)
                HandleShowdownHudInfoChanged(hudData.ShowdownHudInfo);
        }

        public void HandleShowdownHudInfoChanged(ShowdownHudInfo info)
        {
            _showdownHudInfo = info;

            _boardView.OnBoardChanged(info.Board);
            if (!string.IsNullOrWhiteSpace(info.Board))
                AddOnce(_boardView);

            foreach (var seatInfo in info.SeatInfos)
            {
                var seatView = _seatViews.FirstOrDefault(x => x.SeatNmb == seatInfo.SeatNmb);
                if (seatView == null)
                    continue;
                seatView.OnShowdownSeatHudInfoChanged(seatInfo);
                AddOnce(seatView);
            }

            RequiresUpdate = true;
        }

        public void HandleTableStatsModeSwitch(string nickname, bool activated)
        {
            if (_hudData.Hand.Players.Any(x => x.Nickname == nickname))
                RequiresUpdate = true;
        }

        // A stat page item keeps its place on the page (shift, in pixels) from its seat's place.
        private void Place(FrameworkElementLogical view, HudDeltaParams deltaParams, Point place, Point shift = default(Point))
        {
            var size = _hudTableArea.PrescaledClientAreaSize;
            var delta = ConfigHudDeltas.I.GetDelta(deltaParams);
            view.HorizontalAlignment = HorizontalAlignment.Left;
            view.VerticalAlignment = VerticalAlignment.Top;
            view.Margin = new Thickness((place.X + delta.X) * size.Width + shift.X, (place.Y + delta.Y) * size.Height + shift.Y, 0, 0);
        }

        private void AddOnce(FrameworkElementLogical child)
        {
            if (!Children.Contains(child))
                Children.Add(child);
        }
    }
}
