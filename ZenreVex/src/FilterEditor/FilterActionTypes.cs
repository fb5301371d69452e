using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    // The choice of a step's action in the filter editor: whose action and which one, in the
    // order of ActionTypes for each side.
    public enum FilterActionTypes
    {
        PlayerFolds,
        PlayerChecks,
        PlayerCalls,
        PlayerBets,
        PlayerRaises,
        VillainFolds,
        VillainChecks,
        VillainCalls,
        VillainBets,
        VillainRaises
    }

    public static class FilterActionTypesHelper
    {
        private static readonly int ActionTypesCount = (int)FilterActionTypes.VillainFolds;

        public static FilterActionTypes GetType(ActionTypes type, bool isPlayersAction)
        {
            return (FilterActionTypes)((isPlayersAction ? 0 : ActionTypesCount) + (int)type);
        }

        public static ActionTypes GetActionType(FilterActionTypes type)
        {
            return (ActionTypes)((int)type % ActionTypesCount);
        }
    }
}
