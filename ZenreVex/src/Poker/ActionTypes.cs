/*
 * The kinds of betting action; Fold is 0, the value of an unset field.
 */
namespace ZenreVex.Poker
{
    public enum ActionTypes
    {
        Fold,
        Check,
        Call,
        Bet,
        Raise
    }
}
