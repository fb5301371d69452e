namespace ZenreVex.Poker
{
    public static class ActionTypesExtensions
    {
        // Actions taken at the same kind of decision: fold, call and raise answer a bet; check
        // and bet are the choice when nothing is to be called.
        public static bool IsAnalogueTo(this ActionTypes type, ActionTypes other)
        {
            return IsFacingBet(type) == IsFacingBet(other);
        }

        // The live capture's action kinds carry the same names.
        public static ActionTypes ToActionTypes(this CalsaLiaLive.ActionType type)
        {
            return (ActionTypes)System.Enum.Parse(typeof(ActionTypes), type.ToString());
        }

        // "Folds", "Checks", "Calls", "Bets", "Raises".
        public static string ToLongAbbrWithS(this ActionTypes type)
        {
            return type + "s";
        }

        private static bool IsFacingBet(ActionTypes type)
        {
            return type == ActionTypes.Fold || type == ActionTypes.Call || type == ActionTypes.Raise;
        }
    }
}
