using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class PlayerInHand
    {
        public PlayerInHand()
        {
        }

        public PlayerInHand(Hand hand)
        {
            Hand = hand;
        }

        // The hand the player sits in, where it is known.
        public Hand Hand;

        public string Nickname;
        public double InitialStacksize;

        // Seats count from 1.
        public int SeatNmb;
        public Positions Position;
        public bool IsHero;
        public bool IsDealer;
        public bool IsSittingOut;
        public bool IsFolded;

        public bool PostedSmallBlindFirst;
        public bool PostedBigBlindFirst;
        public bool PostedStraddle;

        // A blind posted by a player coming in out of turn, besides the regular blinds.
        public bool PostedSmallBlindOutOfQueue;
        public bool PostedBigBlindOutOfQueue;

        public PocketCards PocketCards { get; set; }

        public bool IsCardsKnown => PocketCards != null;

        // The player's share of the pot when the money went in before the board was complete;
        // null when there was no such all-in.
        public double? WinAllInChance;

        // What the player took from the pot, as the hand builder read it.
        public double AmountCollected;

        public bool IsWinner => AmountCollected > 0;

        // Set by Hand.Process: still in the hand at the end with another player; put money in
        // preflop by choice; collected less what went in and was matched.
        public bool WentToSd;
        public bool DidVpip;
        public double AmountWonInHand;

        // Set by Hand.Process: the stacks at the start of the hand in big blinds and in M, the
        // effective ones against the deepest opponent and against the deepest of those who act
        // after the player preflop.
        public double InitialStacksizeInBB;
        public double InitialStacksizeInM;
        public double EffInitialStacksizeInBB;
        public double EffInitialStacksizeInM;
        public double EffStackAmongNextPlayersInBB;
        public double EffStackAmongNextPlayersInM;
        public bool IsFirstToActInHand;

        // Set by Hand.Process: the player's seat and stacks in the next hand, the button moved on by
        // one seat.
        public Positions EstimatedPositionInNextHand;
        public double EstimatedInitialStackInNextHand;
        public double EstimatedEffInitialStackInNextHand;
    }
}
