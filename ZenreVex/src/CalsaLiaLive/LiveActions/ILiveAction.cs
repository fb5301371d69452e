namespace CalsaLiaLive.LiveActions
{
    // One event of a live hand after its start, in the order the capture saw it.
    public interface ILiveAction
    {
    }
}
