namespace Common
{
    public static class IntervalExtensions
    {
        // Both ends are in the range.
        public static bool IsInRange(int value, int from, int to)
        {
            return value >= from && value <= to;
        }
    }
}
