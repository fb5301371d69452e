/*
 * Turns a captured sequence of live hand actions into a Hand.
 */
using CalsaLiaLive.LiveActions;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Live
{
    public interface ILiveHandActionsConverter
    {
        Hand Convert(LiveHandActions liveHandActions);
    }
}
