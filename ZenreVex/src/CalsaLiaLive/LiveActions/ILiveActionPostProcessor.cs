/*
 * Takes a hand's live actions and returns the actions that later steps use.
 */
namespace CalsaLiaLive.LiveActions
{
    public interface ILiveActionPostProcessor
    {
        LiveHandActions Process(LiveHandActions liveHandActions);
    }
}
