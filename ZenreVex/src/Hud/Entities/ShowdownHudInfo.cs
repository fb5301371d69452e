/*
 * Builds the data a showdown HUD needs from a parsed Hand: the board string and one seat entry for
 * each non-hero player whose pocket cards are known. Each entry holds the seat number, cards,
 * all-in equity and nickname, copied from the PlayerInHand. FromHand returns null rather than an
 * empty list when there are no such opponents, so callers must check for null. Hand and Nickname
 * have private setters, so only the factory methods set them.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud.Entities
{
    public class ShowdownHudInfo
    {
        private List<ShowdownSeatHudInfo> _seatInfos;
        private string _board;
        private Hand _hand;

        public List<ShowdownSeatHudInfo> SeatInfos
        {
            get { return _seatInfos; }
            set { _seatInfos = value; }
        }

        public string Board
        {
            get { return _board; }
            set { _board = value; }
        }

        public Hand Hand
        {
            get { return _hand; }
            private set { _hand = value; }
        }

        public static ShowdownHudInfo FromHand(Hand hand)
        {
            if (hand == null)
                throw new System.ArgumentNullException("hand");

            // Seat entries keep the order of hand.Players. A hero with known cards is always left
            // out.
            var info = new ShowdownHudInfo()
            {
                Board = hand.Board,
                SeatInfos =
                    hand.Players
                        .Where(x => !x.IsHero && x.PocketCards != null)
                        .Select(x => ShowdownSeatHudInfo.FromPlayer(x))
                        .ToList(),

                Hand = hand
            };

            // A hand that reached no showdown with a visible opponent yields null, even if it has
            // a board.
            if (info.SeatInfos.Count == 0)
                return null;

            return info;
        }
    }

    public class ShowdownSeatHudInfo
    {
        private int _seatNmb;
        private PocketCards _cards;
        private double? _allinEquity;
        private string _nickname;

        public int SeatNmb
        {
            get { return _seatNmb; }
            set { _seatNmb = value; }
        }

        public PocketCards Cards
        {
            get { return _cards; }
            set { _cards = value; }
        }

        public double? AllinEquity
        {
            get { return _allinEquity; }
            set { _allinEquity = value; }
        }

        public string Nickname
        {
            get { return _nickname; }
            private set { _nickname = value; }
        }

        /// <summary>
        /// Copies the player's fields into a new entry, and throws on a null player.
        /// </summary>
        public static ShowdownSeatHudInfo FromPlayer(PlayerInHand player)
        {
            if (player == null)
                throw new System.ArgumentNullException("player");

            return new ShowdownSeatHudInfo()
            {
                SeatNmb = player.SeatNmb,
                Cards = player.PocketCards,
                AllinEquity = player.WinAllInChance,
                Nickname = player.Nickname
            };
        }
    }
}
