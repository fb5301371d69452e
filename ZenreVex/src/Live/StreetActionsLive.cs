/*
 * Holds one street's live actions and converts them to and from parsed StreetData, reading the
 * initial hand state on the way in and nicknames and the board on the way out.
 */
using Common;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Live
{
    public partial class StreetActionsLive
    {
        public List<ActionDataLive> Actions;

        public Streets Street;

        public StreetActionsLive(Streets street)
        {
            Street = street;
            Actions = new List<ActionDataLive>();
        }

        /// <summary>
        /// Folds are skipped, so a bet followed by folds yields Bet; null when the street holds no
        /// non-fold action.
        /// </summary>
        public ActionTypes? LastNonFoldAction => Actions.LastOrDefault(x => x.ActionType != ActionTypes.Fold)?.ActionType;

        public static StreetActionsLive FromStreetData(StreetData streetData, InitialHandStateLive initialHandState)
        {
            return new StreetActionsLive(streetData.Street)
            {
                Actions = streetData.Actions.ToList(x => ActionDataLive.FromActionInHand(x, initialHandState))
            };
        }

        /// <summary>
        /// The preflop street gets no board cards, and the turn and river get their single board
        /// card.
        /// </summary>
        public StreetData ToStreetData(string[] nicknames, Board board)
        {
            return new StreetData
            {
                Street = Street,
                Actions = Actions.ToList(x => x.ToActionInHand(nicknames, Street)),
                StreetBoardCards = Street == Streets.Preflop ? null : board.GetStreetCards(Street),
                BoardStreetCard = Street <= Streets.Flop ? null : board.GetBoardLastCard(Street)
            };
        }
    }
}
