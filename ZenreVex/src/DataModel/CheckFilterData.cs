using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One player's hand checked against one filter: the input of StatData.Update. The hited
    /// action is the player's action at the filter's last player step.
    /// </summary>
    public class CheckFilterData : CheckFilterResult
    {
        public Hand Hand;
        public Filter Filter;
        public bool IsPreflopFilter;
        public bool IsVsHero;
        public ActionTypes HitedActionType;
        public ActionTypes? LastHerosActionTypeInFilter;
        public ActionInHand NextHerosAction;
        public ActionTypes? NextHerosActionType;
        public ActionInHand NextVillainsAction;
        public ActionTypes? NextVillainsActionType;

        // What the hand won or lost the player, in money and, as ActionProfit, in big blinds.
        public double AmountWon;
        public double ActionProfit;

        // Postflop: the filter's hand-strength groups the player's hand made and the board groups,
        // bit numbers of the hand value and board masks of the hited street.
        public List<int> HitedGroups;
        public List<byte> HitedBoardGroups;

        public List<BetSizingCheckData> BetSizingData = new List<BetSizingCheckData>();
        public int DaysToKeepExtraStat;
    }

    public class BetSizingCheckData
    {
        public int Id;
        public bool Case;
        public bool Opp;
        public BetSizingOption BetSizingOption;
    }
}
