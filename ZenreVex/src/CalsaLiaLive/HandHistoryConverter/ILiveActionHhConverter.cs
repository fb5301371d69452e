/*
 * Turns a hand's live actions into hand-history text in a StringBuilder.
 */
using System.Text;
using CalsaLiaLive.LiveActions;

namespace CalsaLiaLive.HandHistoryConverter
{
    public interface ILiveActionHhConverter
    {
        StringBuilder Convert(LiveHandActions liveHandActions);
    }
}
