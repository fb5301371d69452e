/*
 * Builds a live hand record from successive seat snapshots and board updates.
 * HandleSeatStateChanged compares each new snapshot with the stored seat in SeatsStates, turns the
 * difference into an action on HandState, then overwrites the stored bet and last action.
 * OnStreetChanged advances HandState by exactly one street. It can refuse to leave a street with
 * an uncalled bet unless someone is all-in. It also clears stored bets so the next street's
 * comparisons start from zero. SeatsStates is indexed directly by seat number.
 */
using System;
using System.Linq;
using ZenreVex.Live.Entities;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;
using Common;

namespace ZenreVex.Live
{
    public partial class HandLiveBuilder
    {
        public HandStateLive HandState;
        public SeatStateLive[] SeatsStates;

        public void OnStreetChanged(string boardCards, bool verify = false)
        {
            if (boardCards == null)
                throw new ArgumentNullException(nameof(boardCards));

            var board = new Board(boardCards);

            // The board must describe exactly the street after the current one, so a board that
            // jumps from preflop past the flop throws here.
            if (board.LastStreet != HandState.CurrentStreet.NextStreet())
                throw new InvalidOperationException(string.Format("At least one street has been skipped. CurrentStreet is {0} but board is {1}",
                    HandState.CurrentStreet, boardCards));

            if (verify)
            {
                var summaryData = HandState.CalculateSummaryData();

                if (summaryData.UncalledBet > 0)
                {
                    bool hasAllin = false;

                    // A seat counts as all-in when its starting stack is at or below its total
                    // investment, e.g. stack 50, invested 50; empty seats return null and are
                    // passed over.
                    for (int i = 0; i < summaryData.Investments.Length; i++)
                    {
                        var state = HandState.InitialState.FindSeat(i);

                        if (state != null && state.Stacksize <= summaryData.Investments[i])
                        {
                            hasAllin = true;
                            break;
                        }
                    }

                    if (!hasAllin)
                        throw new InvalidOperationException("Switching street when there is uncalled bet");
                }
            }

            HandState.AddNextStreet();
            HandState.Board.Board = board;

            // Stored bets reset so the first bet on the new street is compared against zero and
            // classed as a bet, not a raise.
            SeatsStates.NotNull().ForEach(x =>
            {
                x.BetAmount = 0;
                x.LastAction = null;
            });
        }

        public virtual void HandleSeatStateChanged(SeatStateLive seatState)
        {
            // The action must be derived before the stored seat is updated below, since the
            // classification compares new against stored bet amounts.
            var action = this.ActionFromSeatStates(seatState, this.GetSeatState(seatState.SeatNmb));

            this.HandState.AddAction(action);

            var previousSeatState = this.GetSeatState(seatState.SeatNmb);

            previousSeatState.BetAmount = seatState.BetAmount;

            previousSeatState.LastAction = action;
        }

        protected SeatStateLive GetSeatState(int seatNmb) => this.SeatsStates[seatNmb];

        // A fold, a check when the bet stays, a call up to the highest bet on the street (or less,
        // all-in), else a bet or, over a bet, a raise.
        private ActionDataLive ActionFromSeatStates(SeatStateLive newState, SeatStateLive storedState)
        {
            // The highest bet is taken over the stored bets, before this seat's new amount is
            // written.
            double highestBet = SeatsStates.NotNull().Max(x => x.BetAmount);
            var action = new ActionDataLive { SeatNmb = newState.SeatNmb };
            if (newState.IsFolded)
                action.ActionType = ActionTypes.Fold;
            else if (newState.BetAmount <= storedState.BetAmount)
                action.ActionType = ActionTypes.Check;
            else if (newState.BetAmount <= highestBet)
            {
                action.ActionType = ActionTypes.Call;
                // A call records only the added chips, e.g. stored 0 and new 2 against a highest
                // bet of 2 gives Call 2.
                action.Amount = newState.BetAmount - storedState.BetAmount;
            }
            else
            {
                action.ActionType = highestBet > 0 ? ActionTypes.Raise : ActionTypes.Bet;
                // A bet or raise records the seat's total street bet, not the increment, e.g.
                // stored 2, highest 2, new 6 gives Raise 6.
                action.Amount = newState.BetAmount;
            }
            return action;
        }

        public virtual void HandleShownCards(int seatNmb, PocketCards pocketCards)
        {
            this.HandState.AddShownCards(seatNmb, pocketCards);
        }
    }
}
