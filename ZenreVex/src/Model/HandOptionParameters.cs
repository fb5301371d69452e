namespace ZenreVex.Model
{
    // Keys of Filter.HandOptions, stored by value: new keys go at the end. PlayersPosition holds a
    // Positions value.
    public enum HandOptionParameters
    {
        PlayersPosition,
        BBLeft,
        BBRight,
        AnteLeft,
        AnteRight,
        ChipsumLeft,
        ChipsumRight,
        PlayersInHandLeft,
        PlayersInHandRight,
        HeroOnBb,
        HeroOnSB,
        HeroOnSBOrBB,
        HeroOnStraddle,
        FishOnBB,
        FishOnSB,
        FishOnSBorBB,
        RegsOnBlinds,
        IsFishOnStraddle,
        IsRegOnStraddle,
        HasStraddle,
        HasNoStraddle,
        IsZoom,
        SomebodyPostedBlindsOutOfQueue,
        BBHiddenRight,
        BuyInHiddenRight,

        // The names LockConfig writes a pack's limits under.
        MaxBbAmount = BBHiddenRight,
        MaxBuyInAmount = BuyInHiddenRight
    }
}
