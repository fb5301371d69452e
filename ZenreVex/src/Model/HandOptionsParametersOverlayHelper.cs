/*
 * Converts a dictionary of hand-option parameters into nullable flags, ranges and a seat position
 * using the base class's readers. Build fills every field from the dictionary and returns the same
 * helper, and until then the fields hold their defaults. Most ranges are null when neither bound
 * is given, but the two hidden ranges are always created.
 */
namespace ZenreVex.Model
{
    using System.Collections.Generic;

    using Common;

    using ZenreVex.Poker;

    public class HandOptionsParametersOverlayHelper : EnumParametersHelper<HandOptionParameters>
    {
        public Range BigBlindRange;
        public bool? HeroOnBB;
        public bool? HeroOnSB;
        public bool? HeroOnSbOrBB;
        public Range ChipsumRange;
        public Range PlayersInHandRange;
        public bool? IsZoom;
        public Range AnteRange;
        public bool? IsFishOnBB;
        public bool? IsFishOnSB;
        public bool? IsFishOnSBorBB;
        public bool? IsRegsOnBlinds;
        public bool? IsSomebodyPostedBlindsOutOfQueue;
        public bool? IsHeroOnStraddle;
        public bool? HasStraddle;
        public bool? HasNoStraddle;
        public bool? IsFishOnStraddle;
        public bool? IsRegOnStraddle;
        public Range BBHiddenRange;
        public Range BuyInHiddenRange;


        /// <summary>
        /// Snapshot taken in Build. StoredPlayersPosition reads the dictionary again on every
        /// access, so the two differ if the dictionary changes after Build.
        /// </summary>
        public Positions? PlayersPosition;

        public Positions? StoredPlayersPosition
        {
            get
            {
                if (this.Pars.TryGetValue(HandOptionParameters.PlayersPosition, out var pos))
                {
                    // The double is truncated to int before the enum cast, so 3.0 and 3.9 both
                    // give (Positions)3. The value is not checked against the defined enum
                    // members.
                    return (Positions)(int)pos;
                }

                return null;
            }
        }

        public HandOptionsParametersOverlayHelper(Dictionary<HandOptionParameters, double> pars)
            : base(pars)
        {
        }

        public HandOptionsParametersOverlayHelper Build()
        {
            this.BigBlindRange = this.GetRange(HandOptionParameters.BBLeft, HandOptionParameters.BBRight);
            // Field names and keys differ in casing and prefixes (HeroOnBb, FishOnBB), so pair
            // each field with its key here when adding parameters.
            this.HeroOnBB = this.GetBool(HandOptionParameters.HeroOnBb);
            this.HeroOnSB = this.GetBool(HandOptionParameters.HeroOnSB);
            this.HeroOnSbOrBB = this.GetBool(HandOptionParameters.HeroOnSBOrBB);
            this.ChipsumRange = this.GetRange(HandOptionParameters.ChipsumLeft, HandOptionParameters.ChipsumRight);
            this.PlayersInHandRange = this.GetRange(HandOptionParameters.PlayersInHandLeft, HandOptionParameters.PlayersInHandRight);
            this.IsZoom = this.GetBool(HandOptionParameters.IsZoom);
            this.AnteRange = this.GetRange(HandOptionParameters.AnteLeft, HandOptionParameters.AnteRight);
            this.IsFishOnBB = this.GetBool(HandOptionParameters.FishOnBB);
            this.IsFishOnSB = this.GetBool(HandOptionParameters.FishOnSB);
            this.IsFishOnSBorBB = this.GetBool(HandOptionParameters.FishOnSBorBB);
            this.IsRegsOnBlinds = this.GetBool(HandOptionParameters.RegsOnBlinds);
            this.IsSomebodyPostedBlindsOutOfQueue = this.GetBool(HandOptionParameters.SomebodyPostedBlindsOutOfQueue);
            this.HasStraddle = this.GetBool(HandOptionParameters.HasStraddle);
            this.HasNoStraddle = this.GetBool(HandOptionParameters.HasNoStraddle);
            this.IsFishOnStraddle = this.GetBool(HandOptionParameters.IsFishOnStraddle);
            this.IsRegOnStraddle = this.GetBool(HandOptionParameters.IsRegOnStraddle);
            this.IsHeroOnStraddle = this.GetBool(HandOptionParameters.HeroOnStraddle);
            // Only BBHiddenRight is read. When it is absent this is Range(0, +inf); BBHiddenRight
            // = 50 gives Range(0, 50).
            this.BBHiddenRange = new Range(0, this.GetDouble(HandOptionParameters.BBHiddenRight) ?? double.PositiveInfinity);
            this.BuyInHiddenRange = new Range(0, this.GetDouble(HandOptionParameters.BuyInHiddenRight) ?? double.PositiveInfinity);
            this.PlayersPosition = this.StoredPlayersPosition;
            return this;
        }
    }
}
