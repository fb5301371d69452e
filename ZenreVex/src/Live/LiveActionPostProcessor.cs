/*
 * Walks a live hand's actions once, keeping each seat's total bet on the current street. It writes
 * the results into the objects it was given and returns that same object.
 */
using System.Collections.Generic;
using System.Linq;
using CalsaLiaLive;
using CalsaLiaLive.LiveActions;

namespace ZenreVex.Live
{
    /// <summary>
    /// Fills what the capture leaves out and the hand-history text needs: what each raise puts in
    /// on top of the raiser's earlier bet on the street, and shown cards on the seats.
    /// </summary>
    public class LiveActionPostProcessor : ILiveActionPostProcessor
    {
        public LiveHandActions Process(LiveHandActions liveHandActions)
        {
            var start = liveHandActions.StartHandLive;
            var streetBets = new Dictionary<int, double>();
            foreach (var seat in start.Seats)
            {
                // A seat's opening street bet is its blind or straddle. When a seat has several
                // flags, the straddle wins, then the big blind. Antes are not counted.
                streetBets[seat.SeatNmb] = seat.PostedStraddle ? start.Straddle
                    : seat.PostedBigBlind ? start.BBAmount
                    : seat.PostedSmallBlind ? start.SBAmount : 0;
            }

            foreach (var liveAction in liveHandActions.Actions)
            {
                if (liveAction is DealLive)
                {
                    // The keys are copied first, because assigning into a dictionary while
                    // enumerating its keys throws. Each new street starts every seat at 0.
                    foreach (var seatNmb in streetBets.Keys.ToList())
                        streetBets[seatNmb] = 0;
                }
                else if (liveAction is ActionLive action && action.Amount.HasValue)
                {
                    // Example: with a big blind of 2, a raise to 6 gives a difference of 4.
                    if (action.Type == ActionType.Raise)
                        action.RaiseAmountDifference = action.Amount.Value - streetBets[action.SeatNmb];

                    // A call's amount is what it adds, so it is summed. A bet or raise amount is
                    // the street total, so it replaces the earlier bet.
                    if (action.Type == ActionType.Call)
                        streetBets[action.SeatNmb] += action.Amount.Value;
                    else if (action.Type == ActionType.Bet || action.Type == ActionType.Raise)
                        streetBets[action.SeatNmb] = action.Amount.Value;
                }
                else if (liveAction is ShowedCardsLive shown)
                {
                    start.Seats.First(x => x.SeatNmb == shown.SeatNmb).PocketCards = shown.PoketCards;
                }
                else if (liveAction is SummaryLive summary)
                {
                    foreach (var info in summary.SummaryPlayerInfos.Where(x => x.ShownCards != null))
                        start.Seats.First(x => x.SeatNmb == info.SeatNmb).PocketCards = info.ShownCards;
                }
            }

            return liveHandActions;
        }
    }
}
