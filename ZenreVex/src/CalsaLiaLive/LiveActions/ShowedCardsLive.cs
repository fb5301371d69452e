/*
 * A live action holding the pocket cards shown by one seat.
 */
namespace CalsaLiaLive.LiveActions
{
    public class ShowedCardsLive : ILiveAction
    {
        public int SeatNmb { get; set; }
        public string PoketCards { get; set; }
    }
}
