/*
 * Converts between a parsed PlayerInHand and a live starting seat state. PlayerInHand seat numbers
 * are one-based and this class's are zero-based: FromPlayerInHand subtracts one and ToPlayerInHand
 * adds one. The live state also gets a starting bet from the blinds the player posted. Position,
 * PocketCards and InitialBetAmount are not copied back by ToPlayerInHand.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public class InitialSeatStateLive
    {
        public int SeatNmb { get; set; }
        public string Nickname { get; set; }
        public double Stacksize { get; set; }

        public bool PostedBigBlind { get; set; }
        public bool PostedSmallBlind { get; set; }

        public bool PostedStraddle;

        public bool PostedBigBlindOutOfQueue { get; set; }
        public bool PostedSmallBlindOutOfQueue { get; set; }

        /// <summary>
        /// Null when the player posted neither blind nor a big blind out of queue; straddles and
        /// out-of-queue small blinds leave it unset.
        /// </summary>
        public double? InitialBetAmount { get; set; }

        public Positions Position { get; set; }

        public bool IsDealer { get; set; }
        public bool IsHero { get; set; }

        public PocketCards PocketCards { get; set; }

        public static InitialSeatStateLive FromPlayerInHand(PlayerInHand player, double sbAmount, double bbAmount)
        {
            var state = new InitialSeatStateLive
            {
                SeatNmb = player.SeatNmb - 1,
                Nickname = player.Nickname,
                Stacksize = player.InitialStacksize,
                PostedBigBlind = player.PostedBigBlindFirst,
                PostedSmallBlind = player.PostedSmallBlindFirst,
                PostedSmallBlindOutOfQueue = player.PostedSmallBlindOutOfQueue,
                PostedBigBlindOutOfQueue = player.PostedBigBlindOutOfQueue,
                Position = player.Position,
                IsDealer = player.IsDealer,
                IsHero = player.IsHero,
                PocketCards = player.PocketCards,
                PostedStraddle = player.PostedStraddle
            };

            // A big blind takes precedence over a small blind, e.g. with blinds 0.5 and 1, posting
            // both gives 1.
            if (player.PostedBigBlindFirst)
                state.InitialBetAmount = bbAmount;
            else if (player.PostedSmallBlindFirst)
                state.InitialBetAmount = sbAmount;

            // An out-of-queue big blind overrides whatever was set above, so a player who posted
            // the small blind and a big blind out of queue starts with 1, not 0.5.
            if (player.PostedBigBlindOutOfQueue)
                state.InitialBetAmount = bbAmount;

            return state;
        }

        public PlayerInHand ToPlayerInHand()
        {
            return new PlayerInHand(null)
            {
                SeatNmb = SeatNmb + 1,
                Nickname = Nickname,
                InitialStacksize = Stacksize,
                PostedBigBlindFirst = PostedBigBlind,
                PostedSmallBlindFirst = PostedSmallBlind,
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                IsDealer = IsDealer,
                IsHero = IsHero,
                PostedStraddle = PostedStraddle
            };
        }

        public override string ToString()
        {
            // Prints the zero-based seat number.
            return string.Format("Seat {0}: {1} {2}", SeatNmb, Nickname, Stacksize);
        }
    }
}
