namespace ZenreVex.Config
{
    // Words that change with the number before them, e.g. "1 player", "2 players".
    public enum NumericStringKeys
    {
        Players
    }

    public static class NumericStringExtensions
    {
        // The ending of the word after the count: English adds "s" to any count but one; Russian
        // takes none after 1, 21, 31..., "а" after 2-4, 22-24... and "ов" otherwise (11-14 too).
        public static string GetNumericSuffix(this int count, NumericStringKeys key, Languages language)
        {
            if (language == Languages.ru)
            {
                int lastTwo = count % 100;
                int last = count % 10;
                if (lastTwo / 10 == 1 || last == 0 || last >= 5)
                    return "ов";
                return last == 1 ? "" : "а";
            }

            return count == 1 ? "" : "s";
        }
    }
}
