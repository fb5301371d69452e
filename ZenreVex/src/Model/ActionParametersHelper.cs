/*
 * Turns a dictionary of numeric action parameters into typed filter fields: yes/no flags become
 * nullable bools, and paired Left/Right bounds become Range objects. The constructor only stores
 * the dictionary, and every field keeps its default until Build runs. Build reads each key through
 * the base class's GetBool, GetRange and GetDouble and returns the same helper, so construction
 * and Build can be chained. A null field means the parameter was not supplied, which is different
 * from false or from an open range.
 */
namespace ZenreVex.Model
{
    using System.Collections.Generic;

    using Common;

    /// <summary>
    /// The fields are public and plain, so callers read the snapshot taken by the last Build. Later
    /// edits to the shared dictionary are not reflected until Build is called again.
    /// </summary>
    public class ActionParametersHelper : EnumParametersHelper<ActionParameters>
    {
        /// <summary>
        /// Each nullable flag is null when its key is missing, true when the stored value is within
        /// 1e-6 of 1, and false for any other stored value, so 0, 0.5 and 2 all give false.
        /// </summary>
        public bool? IsFirstNonFoldActionOnStreet;
        public bool? IsLastNonFoldActionOnStreet;
        public bool? IsInPositionToEveryone;
        public bool? IsFirstPlayersActionOnStreet;
        public bool? IsLastPlayersActionOnStreet;
        public bool? IsHeroByNickname;
        /// <summary>
        /// OnlyAllin and ExcludeAllin are read from separate keys, and nothing here ties one to the
        /// other, so both can be true at once.
        /// </summary>
        public bool? OnlyAllin;
        public bool? ExcludeAllin;
        public bool? IsReg;
        public bool? IsFish;
        public bool? IsFishOrAtLeast2RegsLeft;
        public bool? IsRaisePossible;
        public bool? IsHeroLeftInHand;
        public bool? IsNotHeroByNickname;
        public bool? IsCallAllinPossible;
        public bool? IsCallNotAllinPossible;
        public bool? IsRaiseNotAllinPossible;
        public bool? IsOutOfPositionToEveryone;
        public bool? IsFirstRaiseOnStreet;
        public bool? IsInPositionPostflopToAllVpiped;
        public bool? IsOutOfPositionPostflopToAllVpiped;
        public bool? IsFirstRaiseOnStreetPossible;
        /// <summary>
        /// Unlike the flags, this is a plain bool. It is true when any of IsReg, IsFish or
        /// IsFishOrAtLeast2RegsLeft is present as a key, whatever its value, so a stored 0 for
        /// IsReg still sets it.
        /// </summary>
        public bool ContainsRegFishPars;
        public bool? PostedStraddle;
        /// <summary>
        /// PostedStraddle and NotPostedStraddle, like IsLimp and IsNotLimp, come from separate
        /// keys, and each has its own null, true or false state.
        /// </summary>
        public bool? NotPostedStraddle;
        public bool? IsLimp;
        public bool? IsNotLimp;
        public bool? HadLimpOpp;

        /// <summary>
        /// Each range is null when neither its Left nor its Right key is present. Otherwise a
        /// missing Left becomes 0 and a missing Right becomes positive infinity.
        /// </summary>
        public Range AmountInBBRange;
        public Range AmountToPotRange;
        public Range AmountToInitialPotRange;
        public Range AmountInMRange;
        public Range AmountToPrevActionRange;
        public Range PotBeforeActionRange;
        public Range StacksizeToInitPotRange;
        public Range StacksizeInBBRange;
        public Range StacksizeInMRange;
        public Range EffStacksizeInBBRange;
        public Range EffStacksizeInMRange;
        public Range EffStacksizeToInitPotRange;
        public Range EffStacksizeToPrevActionRange;
        public Range EffStacksizeToPotRange;
        public Range EffStacksizeAmongVpipedInBBRange;
        public Range EffStacksizeAmongVpipedInMRange;
        public Range PossibleCallRangeInBBRange;
        public Range PossibleRaiseRangeInBBRange;
        /// <summary>
        /// The PossibleBetAmount ranges differ: Build creates them directly from the Left key
        /// alone, so they are never null and their upper bound is always positive infinity.
        /// </summary>
        public Range PossibleBetAmountInBBRange;
        public Range PossibleCallRangeInMRange;
        public Range PossibleRaiseRangeInMRange;
        public Range PossibleBetAmountInMRange;
        public Range PossibleCallRangeToPotRange;
        public Range PossibleRaiseRangeToPotRange;
        public Range PossibleBetAmountToPotRange;
        public Range PossibleCallRangeToInitialPotRange;
        public Range PossibleRaiseRangeToInitialPotRange;
        public Range PossibleBetAmountToInitialPotRange;
        public Range PossibleCallRangeToPrevActionRange;
        public Range PossibleRaiseRangeToPrevActionRange;
        public Range PossibleBetAmountToPrevActionRange;
        public Range BetSizeToEffStackRange;
        public Range PossibleCallRangeToEffStacksizeRange;
        public Range PossibleRaiseRangeToEffStacksizeRange;
        public Range PlayersLeftInHandRange;

        /// <summary>
        /// Keeps the caller's dictionary by reference in the base class; no parsing happens here.
        /// </summary>
        public ActionParametersHelper(Dictionary<ActionParameters, double> pars)
            : base(pars)
        {
        }

        /// <summary>
        /// Must be called before any field is read. Calling it again re-reads the dictionary and
        /// overwrites every field, so keys removed since the last call reset their fields to null,
        /// or to false for ContainsRegFishPars.
        /// </summary>
        public ActionParametersHelper Build()
        {
            // Each assignment reads a single key and writes a single field, so the order of these
            // flag reads does not change the result.
            this.IsFirstNonFoldActionOnStreet = this.GetBool(ActionParameters.IsFirstNonFoldActionOnStreet);
            this.IsLastNonFoldActionOnStreet = this.GetBool(ActionParameters.IsLastNonFoldActionOnStreet);
            this.IsInPositionToEveryone = this.GetBool(ActionParameters.IsInPositionToEveryone);
            this.IsFirstPlayersActionOnStreet = this.GetBool(ActionParameters.IsFirstPlayersActionOnStreet);
            this.IsLastPlayersActionOnStreet = this.GetBool(ActionParameters.IsLastPlayersActionOnStreet);
            this.IsHeroByNickname = this.GetBool(ActionParameters.IsHeroByNickname);
            this.OnlyAllin = this.GetBool(ActionParameters.OnlyAllin);
            this.ExcludeAllin = this.GetBool(ActionParameters.ExcludeAllin);
            this.IsReg = this.GetBool(ActionParameters.IsReg);
            this.IsFish = this.GetBool(ActionParameters.IsFish);
            this.IsFishOrAtLeast2RegsLeft = this.GetBool(ActionParameters.IsFishOrAtLeast2RegsLeft);
            this.IsRaisePossible = this.GetBool(ActionParameters.IsRaisePossible);
            this.IsHeroLeftInHand = this.GetBool(ActionParameters.IsHeroLeftInHand);
            this.IsNotHeroByNickname = this.GetBool(ActionParameters.IsNotHeroByNickname);
            this.IsCallAllinPossible = this.GetBool(ActionParameters.IsCallAllinPossible);
            this.IsCallNotAllinPossible = this.GetBool(ActionParameters.IsCallNotAllinPossible);
            this.IsRaiseNotAllinPossible = this.GetBool(ActionParameters.IsRaiseNotAllinPossible);
            this.IsOutOfPositionToEveryone = this.GetBool(ActionParameters.IsOutOfPositionToEveryone);
            this.IsFirstRaiseOnStreet = this.GetBool(ActionParameters.IsFirstRaiseOnStreet);
            this.IsInPositionPostflopToAllVpiped = this.GetBool(ActionParameters.IsInPositionPostflopToAllVpiped);
            this.IsOutOfPositionPostflopToAllVpiped = this.GetBool(ActionParameters.IsOutOfPositionPostflopToAllVpiped);
            this.IsFirstRaiseOnStreetPossible = this.GetBool(ActionParameters.IsFirstRaiseOnStreetPossible);
            this.PostedStraddle = this.GetBool(ActionParameters.PostedStraddle);
            this.NotPostedStraddle = this.GetBool(ActionParameters.NotPostedStraddle);
            this.IsLimp = this.GetBool(ActionParameters.IsLimp);
            this.IsNotLimp = this.GetBool(ActionParameters.IsNotLimp);
            this.HadLimpOpp = this.GetBool(ActionParameters.HadLimpOpp);
            // Checks for presence in the raw dictionary rather than calling GetBool, so {IsFish:
            // 0} sets IsFish to false but still makes this true.
            this.ContainsRegFishPars = this.Pars.ContainsKey(ActionParameters.IsReg) ||
                this.Pars.ContainsKey(ActionParameters.IsFish) ||
                this.Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);

            // Example: only AmountInBBLeft = 2.5 gives Range(2.5, +inf), only AmountInBBRight = 10
            // gives Range(0, 10), and neither key gives null.
            this.AmountInBBRange = this.GetRange(ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            this.AmountToPotRange = this.GetRange(ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            this.AmountToInitialPotRange = this.GetRange(ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            this.AmountInMRange = this.GetRange(ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            this.AmountToPrevActionRange = this.GetRange(ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
            this.PotBeforeActionRange = this.GetRange(ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);
            this.StacksizeToInitPotRange = this.GetRange(ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);
            this.StacksizeInBBRange = this.GetRange(ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            this.StacksizeInMRange = this.GetRange(ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            this.EffStacksizeInBBRange = this.GetRange(ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            this.EffStacksizeInMRange = this.GetRange(ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
            this.EffStacksizeToInitPotRange = this.GetRange(ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);
            this.EffStacksizeToPrevActionRange = this.GetRange(ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            this.EffStacksizeToPotRange = this.GetRange(ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            this.EffStacksizeAmongVpipedInBBRange = this.GetRange(ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            this.EffStacksizeAmongVpipedInMRange = this.GetRange(ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);
            this.PossibleCallRangeInBBRange = this.GetRange(ActionParameters.PossibleCallRangeInBBLeft, ActionParameters.PossibleCallRangeInBBRight);
            this.PossibleRaiseRangeInBBRange = this.GetRange(ActionParameters.PossibleRaiseRangeInBBLeft, ActionParameters.PossibleRaiseRangeInBBRight);
            // Only PossibleBetAmountInBBLeft is read. When it is absent the result is Range(0,
            // +inf) rather than null, so this field is set after every Build.
            this.PossibleBetAmountInBBRange = new Range(this.GetDouble(ActionParameters.PossibleBetAmountInBBLeft) ?? 0, double.PositiveInfinity);
            this.PossibleCallRangeInMRange = this.GetRange(ActionParameters.PossibleCallRangeInMLeft, ActionParameters.PossibleCallRangeInMRight);
            this.PossibleRaiseRangeInMRange = this.GetRange(ActionParameters.PossibleRaiseRangeInMLeft, ActionParameters.PossibleRaiseRangeInMRight);
            // Same pattern as the BB bet range: the Left key or 0 as the lower bound, with the
            // upper bound fixed at positive infinity.
            this.PossibleBetAmountInMRange = new Range(this.GetDouble(ActionParameters.PossibleBetAmountInMLeft) ?? 0, double.PositiveInfinity);
            this.PossibleCallRangeToPotRange = this.GetRange(ActionParameters.PossibleCallRangeToPotLeft, ActionParameters.PossibleCallRangeToPotRight);
            this.PossibleRaiseRangeToPotRange = this.GetRange(ActionParameters.PossibleRaiseRangeToPotLeft, ActionParameters.PossibleRaiseRangeToPotRight);
            // The remaining PossibleBetAmount ranges below follow the same Left-or-0-to-infinity
            // pattern, e.g. PossibleBetAmountToPotLeft = 0.5 gives Range(0.5, +inf).
            this.PossibleBetAmountToPotRange = new Range(this.GetDouble(ActionParameters.PossibleBetAmountToPotLeft) ?? 0, double.PositiveInfinity);
            this.PossibleCallRangeToInitialPotRange = this.GetRange(ActionParameters.PossibleCallRangeToInitialPotLeft, ActionParameters.PossibleCallRangeToInitialPotRight);
            this.PossibleRaiseRangeToInitialPotRange = this.GetRange(ActionParameters.PossibleRaiseRangeToInitialPotLeft, ActionParameters.PossibleRaiseRangeToInitialPotRight);
            this.PossibleBetAmountToInitialPotRange = new Range(this.GetDouble(ActionParameters.PossibleBetAmountToInitialPotLeft) ?? 0, double.PositiveInfinity);
            this.PossibleCallRangeToPrevActionRange = this.GetRange(ActionParameters.PossibleCallRangeToPrevActionLeft, ActionParameters.PossibleCallRangeToPrevActionRight);
            this.PossibleRaiseRangeToPrevActionRange = this.GetRange(ActionParameters.PossibleRaiseRangeToPrevActionLeft, ActionParameters.PossibleRaiseRangeToPrevActionRight);
            this.PossibleBetAmountToPrevActionRange = new Range(this.GetDouble(ActionParameters.PossibleBetAmountToPrevActionLeft) ?? 0, double.PositiveInfinity);
            // BetSizeToEffStack and the ranges after it go back to GetRange, so they can be null
            // again.
            this.BetSizeToEffStackRange = this.GetRange(ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);
            this.PossibleCallRangeToEffStacksizeRange = this.GetRange(ActionParameters.PossibleCallRangeToEffStacksizeLeft, ActionParameters.PossibleCallRangeToEffStacksizeRight);
            this.PossibleRaiseRangeToEffStacksizeRange = this.GetRange(ActionParameters.PossibleRaiseRangeToEffStacksizeLeft, ActionParameters.PossibleRaiseRangeToEffStacksizeRight);
            // Example: PlayersLeftInHandLeft = 2 with no Right key gives Range(2, +inf).
            this.PlayersLeftInHandRange = this.GetRange(ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight);

            // Returns the same instance, so new ActionParametersHelper(pars).Build() produces a
            // filled helper in one expression.
            return this;
        }
    }
}
