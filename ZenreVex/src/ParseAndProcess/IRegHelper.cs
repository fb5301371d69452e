namespace ZenreVex.ParseAndProcess
{
    // Tells regulars from recreational players ("fish") for Hand.Process. Registered in Workflow;
    // callers fall back to RegHelper_EveryoneFish when none is.
    public interface IRegHelper
    {
    }

    // The classification when nothing is known about the players: everyone counts as a fish.
    public class RegHelper_EveryoneFish : IRegHelper
    {
    }
}
