using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    // Amount as in ActionInHand: the bet or raise total on the street, or the chips put in by a call.
    public class ActionDataLive
    {
        public ActionTypes ActionType { get; set; }
        public int SeatNmb { get; set; }
        public double Amount { get; set; }

        public static ActionDataLive FromActionInHand(ActionInHand action, InitialHandStateLive initialHandState)
        {
            return new ActionDataLive
            {
                ActionType = action.Type,
                SeatNmb = initialHandState.Seats.First(x => x.Nickname == action.Nickname).SeatNmb,
                Amount = action.Amount
            };
        }

        // nicknames are indexed by seat number.
        public ActionInHand ToActionInHand(string[] nicknames, Streets street)
        {
            return new ActionInHand { Type = ActionType, Amount = Amount, Nickname = nicknames[SeatNmb], Street = street };
        }
    }
}
