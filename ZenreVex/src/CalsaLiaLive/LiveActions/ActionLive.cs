namespace CalsaLiaLive.LiveActions
{
    // Amount is the bet or raise total on the street, or the chips put in by a call;
    // RaiseAmountDifference is what a raise puts in on top of the player's earlier bet on the street.
    public class ActionLive : ILiveAction
    {
        public int SeatNmb { get; set; }
        public ActionType? Type { get; set; }
        public double? Amount { get; set; }
        public double? RaiseAmountDifference { get; set; }
    }
}
