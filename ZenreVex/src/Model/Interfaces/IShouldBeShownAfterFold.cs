namespace ZenreVex.Model.Interfaces
{
    // Content that stays on the HUD after its player folded.
    public interface IShouldBeShownAfterFold
    {
    }
}
