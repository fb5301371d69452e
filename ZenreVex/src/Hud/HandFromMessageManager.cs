using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.OCR.TableTitleOCR;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    // Builds the hand played at one table from the message sequences of one side software: the
    // StartHand gives the seats and blinds, the actions and deals after it the streets. Each
    // sequence gives a new Hand with everything received for its game so far.
    public class HandFromMessageManager
    {
        private readonly Rooms _room;
        private readonly HeronameProvider _heronameProvider;
        private readonly TableTitleDataHelper _tableTitleDataHelper;
        private readonly VerifyTableTitle _verifyTableTitle;

        // The sequences of the current game in table order. Sequences are handled on several
        // threads and may come out of order, so each goes to its place by IndexOnTable.
        private readonly List<DynamicMessagesSequence> _sequences = new List<DynamicMessagesSequence>();

        public HandFromMessageManager(Rooms room, SideSoftware sideSoftware, HeronameProvider heronameProvider,
            TableTitleDataHelper tableTitleDataHelper, VerifyTableTitle verifyTableTitle)
        {
            _room = room;
            _heronameProvider = heronameProvider;
            _tableTitleDataHelper = tableTitleDataHelper;
            _verifyTableTitle = verifyTableTitle;
        }

        public Hand GetHand(DynamicMessagesSequence msg)
        {
            List<IDynamicMessageData> messages;
            lock (_sequences)
            {
                // A new hand at the table ends the hands before it.
                if (msg.IsStarupMessage)
                    _sequences.RemoveAll(x => x.GameNumber != msg.GameNumber);

                _sequences.Insert(_sequences.FindLastIndex(x => x.IndexOnTable <= msg.IndexOnTable) + 1, msg);
                messages = _sequences.Where(x => x.GameNumber == msg.GameNumber).SelectMany(x => x.Messages).ToList();
            }

            var start = messages.OfType<StartHandMessageData>().FirstOrDefault();
            if (start == null)
                throw new InvalidOperationException($"No StartHand has been received for game #{msg.GameNumber} {msg.IndexString}");

            var hand = new Hand
            {
                Room = _room,
                GameNumber = start.GameNumber,
                SBAmount = start.SBAmount,
                BBAmount = start.BBAmount,
                Ante = start.Ante,
                TableSize = start.TableSize,
                TableHwnd = start.TableHwnd,
                IsDynamic = true,
                DynamicMessage = msg
            };

            // Caption tools name the hero themselves.
            string heroname = string.IsNullOrWhiteSpace(start.Heroname) ? _heronameProvider.GetHeroname() : start.Heroname;

            // The sender marks the blinds by the seats' positions; a player sitting out posts none.
            foreach (PlayerMessageData seat in start.Players)
            {
                hand.Players.Add(new PlayerInHand
                {
                    SeatNmb = seat.SeatNmb,
                    Nickname = seat.Nickname,
                    InitialStacksize = seat.InitialStacksize,
                    Position = seat.Position,
                    IsSittingOut = seat.IsSittingOut,
                    IsDealer = seat.Position == Positions.BTN,
                    IsHero = heroname != null && seat.Nickname == heroname,
                    PostedSmallBlindFirst = !seat.IsSittingOut && seat.Position == Positions.SB,
                    PostedBigBlindFirst = !seat.IsSittingOut && seat.Position == Positions.BB,
                    PostedStraddle = !seat.IsSittingOut && seat.Position == Positions.Straddle
                });
            }

            hand.HasHero = hand.HeroPlayer != null;

            // Actions before the first deal are preflop; each deal opens its street once.
            var street = new StreetData { Street = Streets.Preflop };
            hand.StreetDatas.Add(street);
            var board = new List<Card>();
            foreach (IDynamicMessageData message in messages)
            {
                if (message is ActionMessageData action)
                {
                    street.Actions.Add(new ActionInHand { Nickname = action.Nickname, Type = action.ActionType, Amount = action.BetAmount });
                }
                else if (message is DealMessageData deal && deal.Street > street.Street)
                {
                    hand.StreetDatas.Add(street = new StreetData { Street = deal.Street });
                    board.AddRange(deal.NewBoardCards);
                }
            }

            hand.Board = string.Concat(board);

            TableTitleData titleData = _tableTitleDataHelper.GetTableTitleData(_tableTitleDataHelper.GetTableTitle(hand.TableHwnd));
            if (_verifyTableTitle.IsHandTitle(titleData, hand))
            {
                hand.TableTitle = titleData.Title;
                hand.TableName = titleData.TableName;
            }

            return hand;
        }
    }
}
