using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    // One action as read (type, amount, who) and the measures Hand.Process adds. Amount is the
    // bet or raise total on the street ("raises to"), or the chips put in by a call.
    public class ActionInHand
    {
        public ActionTypes Type { get; set; }
        public double Amount { get; set; }
        public string Nickname { get; set; }

        public Streets Street;

        // The last action on the same street that was not a fold.
        public ActionInHand PreviousNonFoldAction;

        // Who acts after this action; null once nobody can.
        public PlayerInHand NextPlayerToAct;

        // Chips the player still has to put in to call, at most what is left of the stack.
        public double AmountToCall;

        // What the player can still lose: the stack left, bounded by the largest stack among the
        // others still in the hand.
        public double EffStacksize;
        public double EffStacksizeInBB;
        public double EffStacksizeInM;
        public double EffStacksizeToPrevAction;

        // The pot before the action, each contribution counted up to the player's own stack
        // (the part the player can win).
        public double EffPotBeforeAction;

        public double AmountToPot;
        public double AmountEffInBB;
        public double AmountEffInM;
        public double AmountToPrevAction;

        // The action puts in all, or all but a sliver, of the effective stack.
        public bool IsAlmostAllin;
        public bool IsRaisePossible;

        // Sizes the player could have chosen (bet sizes, raise-to totals); empty when that action
        // was not open.
        public Range PossibleBetAmountRange;
        public Range PossibleRaiseAmountRange;
    }
}
