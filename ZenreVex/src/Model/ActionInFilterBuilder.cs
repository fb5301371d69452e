/*
 * Collects settings on one ActionInFilter through chained property getters and methods that each
 * return the builder, then hands that filter out from Build.
 */
namespace ZenreVex.Model
{

    using global::Common;

    using ZenreVex.Poker;

    public class ActionInFilterBuilder
    {
        /// <summary>
        /// Starts as ActionTypes.Fold with false. Build returns this same instance, so chaining
        /// more calls after Build still changes the filter already returned.
        /// </summary>
        private readonly ActionInFilter _actionInFilter = new ActionInFilter(ActionTypes.Fold, false);

        public ActionInFilterBuilder Villain { get { this._actionInFilter.IsPlayersAction = false; return this; } }

        public ActionInFilterBuilder Player { get { this._actionInFilter.IsPlayersAction = true; return this; } }

        public ActionInFilterBuilder With(ActionParameters par, double value)
        {
            this._actionInFilter.Pars.AddOrSet(par, value);
            return this;
        }

        /// <summary>
        /// These getters have side effects, so the last action-type getter read wins: Raise.Call
        /// yields Call. Villain and Player overwrite each other in the same way.
        /// </summary>
        public ActionInFilterBuilder Raise { get { this._actionInFilter.Type = ActionTypes.Raise; return this; } }

        public ActionInFilterBuilder Call { get { this._actionInFilter.Type = ActionTypes.Call; return this; } }

        public ActionInFilterBuilder Fold { get { this._actionInFilter.Type = ActionTypes.Fold; return this; } }

        public ActionInFilterBuilder Bet { get { this._actionInFilter.Type = ActionTypes.Bet; return this; } }

        public ActionInFilterBuilder Check { get { this._actionInFilter.Type = ActionTypes.Check; return this; } }

        public ActionInFilterBuilder PlayerId(int id)
        {
            this._actionInFilter.PlayerId = id;
            return this;
        }

        public ActionInFilter Build()
        {
            return this._actionInFilter;
        }
    }
}
