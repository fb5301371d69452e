using System;
using System.Collections.Generic;
using System.Linq;

namespace CalsaLiaLive.LiveActions
{
    /// <summary>
    /// The captured actions of one live hand.
    /// </summary>
    public class LiveHandActions
    {
        public StartHandLive StartHandLive { get; set; }

        public List<ILiveAction> Actions { get; set; } = new List<ILiveAction>();

        public long GameNumber => StartHandLive.GameNumber;

        // The capture adds the summary when the hand is over.
        public bool IsEnded => Actions.OfType<SummaryLive>().Any();

        // The start is known, every acting seat is one of its seats and the streets are dealt one
        // after another.
        public void Verify()
        {
            if (StartHandLive == null || !StartHandLive.Seats.Any())
                throw new InvalidOperationException("Live hand has no start or no seats");

            foreach (var seatNmb in Actions.OfType<ActionLive>().Select(x => x.SeatNmb).Concat(Actions.OfType<ShowedCardsLive>().Select(x => x.SeatNmb)))
            {
                if (StartHandLive.GetNickname(seatNmb) == null)
                    throw new InvalidOperationException(string.Format("Live hand #{0}: seat {1} is not at the table", GameNumber, seatNmb));
            }

            var street = Street.Preflop;
            foreach (var deal in Actions.OfType<DealLive>())
            {
                if (deal.Street != street + 1)
                    throw new InvalidOperationException(string.Format("Live hand #{0}: {1} dealt after {2}", GameNumber, deal.Street, street));
                street = deal.Street;
            }
        }
    }
}
