/*
 * Holds the stakes, table and seats of a hand at its start; the seat lookups scan Seats for the
 * first matching flag or seat number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalsaLiaLive.LiveActions
{
    /// <summary>
    /// The start of a live hand as the capture reports it.
    /// </summary>
    public class StartHandLive
    {
        public long GameNumber { get; set; }

        public DateTime Date { get; set; }

        public string TableName { get; set; }

        public int TableSize { get; set; }

        public double SBAmount { get; set; }

        public double BBAmount { get; set; }

        public double Ante { get; set; }

        /// <summary>
        /// The straddle amount; 0 when nobody straddled.
        /// </summary>
        public double Straddle { get; set; }

        /// <summary>
        /// A zero or negative amount counts as no straddle.
        /// </summary>
        public bool HasStraddle => Straddle > 0;

        public bool HasHero { get; set; }

        public bool IsTourney { get; set; }

        public bool IsOmaha { get; set; }

        public List<PlayerSeatInfoLive> Seats { get; set; } = new List<PlayerSeatInfoLive>();

        /// <summary>
        /// First throws when no seat has the flag, so these lookups need a seat with that flag set.
        /// </summary>
        public int GetDealerSeatNmb() => Seats.First(x => x.IsDealer).SeatNmb;

        public PlayerSeatInfoLive GetSmallBlind() => Seats.First(x => x.PostedSmallBlind);

        public PlayerSeatInfoLive GetBigBlind() => Seats.First(x => x.PostedBigBlind);

        public PlayerSeatInfoLive GetStraddlePoster() => Seats.First(x => x.PostedStraddle);

        /// <summary>
        /// An unknown seat number gives null instead of throwing.
        /// </summary>
        public string GetNickname(int seatNmb) => Seats.FirstOrDefault(x => x.SeatNmb == seatNmb)?.Nickname;
    }
}
