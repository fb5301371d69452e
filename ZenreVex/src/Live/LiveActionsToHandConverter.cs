/*
 * Builds a processed Hand from a sequence of live hand actions, starting from the hand's initial
 * state. The actions are read in order. Each deal opens a new street and updates the board. Each
 * player action is added to the current street. Shown cards and summary entries fill in players'
 * pocket cards and collected amounts. The finished hand is then processed with a registered reg
 * helper, or with the everyone-fish helper when none is obtained.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using CalsaLiaLive;
using CalsaLiaLive.LiveActions;

namespace ZenreVex.Live
{
    public class LiveActionsToHandConverter : ILiveHandActionsConverter
    {
        public Hand Convert(LiveHandActions liveHandActions)
        {
            if (liveHandActions == null)
                throw new ArgumentNullException(nameof(liveHandActions));

            liveHandActions.Verify();

            StartHandLive startHandLive = liveHandActions.StartHandLive;
            Hand hand = Hand.FromStartHandLive(startHandLive);

            // The preflop street exists before the loop, so actions that come before the first
            // deal land in it; streetData always points at the most recently opened street.
            StreetData streetData = new StreetData { Street = Streets.Preflop };

            hand.StreetDatas = new List<StreetData> { streetData };

            foreach (ILiveAction liveAction in liveHandActions.Actions)
            {
                if (liveAction is DealLive dealLive)
                {
                    streetData = new StreetData
                    {
                        Street = dealLive.Street.ToStreets(),
                        StreetBoardCards = dealLive.StreetCards.ReadCards()
                    };
                    hand.StreetDatas.Add(streetData);
                    // The board is replaced on every deal, so the hand ends with the board from
                    // the last deal.
                    hand.Board = dealLive.Board;
                }
                else if (liveAction is ActionLive actionLive)
                {
                    // An action without a type cannot be mapped, so conversion stops; a missing
                    // amount is stored as 0.
                    if (!actionLive.Type.HasValue)
                        throw new InvalidOperationException("Action should have type defined");

                    streetData.Actions.Add(new ActionInHand
                    {
                        Type = actionLive.Type.Value.ToActionTypes(),
                        Amount = actionLive.Amount ?? 0,
                        Nickname = startHandLive.GetNickname(actionLive.SeatNmb)
                    });
                }
                else if (liveAction is ShowedCardsLive showedCardsLive)
                {
                    // Replaces any pocket cards the player already had.
                    hand.GetPlayer(showedCardsLive.SeatNmb).PocketCards = new PocketCards(showedCardsLive.PoketCards);
                }
                else if (liveAction is SummaryLive summaryLive)
                {
                    foreach (SummaryPlayerInfoLive playerInfoLive in summaryLive.SummaryPlayerInfos)
                    {
                        // A missing PotWon becomes 0; shown cards from the summary overwrite cards
                        // set by an earlier ShowedCardsLive for the same seat.
                        hand.GetPlayer(playerInfoLive.SeatNmb).AmountCollected = playerInfoLive.PotWon ?? 0;
                        if (playerInfoLive.ShownCards != null)
                        {
                            PlayerInHand player = hand.GetPlayer(playerInfoLive.SeatNmb);
                            player.PocketCards = new PocketCards(playerInfoLive.ShownCards);
                        }
                    }
                }
            }

            // The ?? fallback covers a null result from Workflow.Get.
            hand.Process(Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());

            return hand;
        }
    }
}
