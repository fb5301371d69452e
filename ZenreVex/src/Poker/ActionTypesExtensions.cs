using System;
using System.Collections.Generic;
using System.Linq;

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

        // "Fold", "Check", "Call", "Bet", "Raise".
        public static string ToLongAbbr(this ActionTypes type)
        {
            return type.ToString();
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

        // The other actions open at the same decision, e.g. fold and raise for a call.
        public static List<ActionTypes> GetAnalogActionTypes(this ActionTypes type)
        {
            return Enum.GetValues(typeof(ActionTypes)).Cast<ActionTypes>().Where(x => x != type && x.IsAnalogueTo(type)).ToList();
        }

        private static bool IsFacingBet(ActionTypes type)
        {
            return type == ActionTypes.Fold || type == ActionTypes.Call || type == ActionTypes.Raise;
        }
    }
}
