namespace CalsaLiaLive.LiveActions
{
    /// <summary>
    /// The captured actions of one live hand.
    /// </summary>
    public class LiveHandActions
    {
        public StartHandLive StartHandLive { get; set; }

        public long GameNumber => StartHandLive.GameNumber;
    }
}
