namespace CalsaLiaLive.LiveActions
{
    /// <summary>
    /// The start of a live hand as the capture reports it.
    /// </summary>
    public class StartHandLive
    {
        public long GameNumber { get; set; }

        public double BBAmount { get; set; }

        /// <summary>
        /// The straddle amount; 0 when nobody straddled.
        /// </summary>
        public double Straddle { get; set; }

        public bool HasStraddle => Straddle > 0;

        public bool HasHero { get; set; }

        public bool IsTourney { get; set; }
    }
}
