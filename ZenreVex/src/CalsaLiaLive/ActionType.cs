/*
 * The kinds of action a player can take in a betting round.
 */
namespace CalsaLiaLive
{
    public enum ActionType
    {
        Fold,
        Check,
        Call,
        Bet,
        Raise
    }
}
