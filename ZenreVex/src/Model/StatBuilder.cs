/*
 * Builds a Filter through chained properties. Each action property appends a new ActionInFilter to
 * the preflop list and makes it the current one, and the modifiers after it change only that
 * current action. Build returns the Filter the builder keeps filling.
 */
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    // Builds a preflop stat's filter step by step: an action word adds a step, the words after it
    // narrow that step.
    public class StatBuilder
    {
        private readonly Filter _filter = new Filter();
        /// <summary>
        /// This is null until the first action property is read, so a modifier must come after an
        /// action.
        /// </summary>
        private ActionInFilter _action;

        public static StatBuilder Create()
        {
            return new StatBuilder();
        }

        /// <summary>
        /// A villain action passes false as isPlayersAction, while the Player properties pass true.
        /// </summary>
        public StatBuilder VillainRaises => Add(ActionTypes.Raise, false);

        public StatBuilder PlayerFolds => Add(ActionTypes.Fold, true);

        public StatBuilder PlayerCalls => Add(ActionTypes.Call, true);

        public StatBuilder PlayerRaises => Add(ActionTypes.Raise, true);

        public StatBuilder FirstNonFoldAction
        {
            get
            {
                _action.SetPar(ActionParameters.IsFirstNonFoldActionOnStreet);
                return this;
            }
        }

        public StatBuilder FromBTN => From(Positions.BTN);

        public StatBuilder FromSB => From(Positions.SB);

        public StatBuilder FromBB => From(Positions.BB);

        /// <summary>
        /// This returns the builder's own Filter, not a copy, so later chained reads keep changing
        /// it.
        /// </summary>
        public Filter Build()
        {
            return _filter;
        }

        /// <summary>
        /// Replaces the current action. Earlier ones stay in the list but can no longer be changed.
        /// For example, Create().VillainRaises.FromBTN.PlayerCalls.FromBB gives a villain raise
        /// from BTN followed by a player call from BB.
        /// </summary>
        private StatBuilder Add(ActionTypes type, bool isPlayersAction)
        {
            _action = new ActionInFilter(type, isPlayersAction);
            _filter.PreflopActions.Add(_action);
            return this;
        }

        private StatBuilder From(Positions positions)
        {
            _action.Positions = positions;
            return this;
        }
    }
}
