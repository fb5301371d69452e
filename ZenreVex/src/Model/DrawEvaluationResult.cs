namespace ZenreVex.Model
{
    public interface IDrawEvaluate
    {
        DrawEvaluationResult Evaluate();
    }

    public class DrawEvaluationResult
    {
        public bool FlushDraw;
        public bool Backdoor;
        // The hero holds the ace of the flush draw's suit.
        public bool AhighInFDro;
        public bool StraightDraw;
        public bool Gutshot;
        // Rank of the card that fills the gutshot.
        public int GutshotOut;
    }
}
