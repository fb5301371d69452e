/*
 * Describes a live hand at its start: stakes, table and seats, with derived lookups for the
 * dealer, the hero and a seat's nickname.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Live.Entities
{
    // A live hand as it starts; seats count from 0.
    public class InitialHandStateLive
    {
        public long GameNumber { get; set; }
        public double SBAmount { get; set; }
        public double BBAmount { get; set; }
        public double Ante { get; set; }
        public DateTime StartDate { get; set; }
        public string TableName { get; set; }
        public int TableSize { get; set; }

        public List<InitialSeatStateLive> Seats { get; set; } = new List<InitialSeatStateLive>();

        /// <summary>
        /// Throws InvalidOperationException when no seat is marked as dealer.
        /// </summary>
        public int DealerSeatNmb => Seats.First(x => x.IsDealer).SeatNmb;

        public bool HasHero => Seats.Any(x => x.IsHero);

        public string Heroname => Seats.FirstOrDefault(x => x.IsHero)?.Nickname;

        /// <summary>
        /// Null for a seat number with no entry, and GetNickname then returns null too.
        /// </summary>
        public InitialSeatStateLive FindSeat(int seatNmb) => Seats.FirstOrDefault(x => x.SeatNmb == seatNmb);

        public string GetNickname(int seatNmb) => FindSeat(seatNmb)?.Nickname;
    }
}
