/*
 * String helpers for parsing hand-history text and shaping captions; each method stands alone and
 * none keeps state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Common
{
    public static class StringExtensions
    {
        public static string RemoveSpaces(this string s)
        {
            // Only the plain space character is removed; tabs and line breaks stay.
            return s.Replace(" ", "");
        }

        // The text between the first "first" at or after startIndex and the next "next" after it;
        // null when either is missing.
        public static string BetweenFirstAndNext(string s, string first, string next, int startIndex)
        {
            // Ordinal search, so culture never changes a match. Example: s = "a[12]b", first "[",
            // next "]", start 0: begin is 1, then 2, end is 4, and the result is "12". The search
            // for next starts after first, so both may be the same mark: "x|ab|c" with "|" twice
            // gives "ab".
            var begin = s.IndexOf(first, startIndex, StringComparison.Ordinal);
            if (begin < 0)
                return null;

            begin += first.Length;
            var end = s.IndexOf(next, begin, StringComparison.Ordinal);
            if (end < 0)
                return null;

            return s.Substring(begin, end - begin);
        }

        public static int ToInt(this string s)
        {
            // Invariant culture, so the user's locale has no effect; text that is not an integer
            // throws.
            return int.Parse(s, CultureInfo.InvariantCulture);
        }

        public static bool EndsWithInteger(this string s)
        {
            // Only the last character is checked: "a7" is true, while "" and null are false.
            return !string.IsNullOrEmpty(s) && char.IsDigit(s[s.Length - 1]);
        }

        public static string GetDirFromPath(this string path)
        {
            return Path.GetDirectoryName(path);
        }

        // Non-empty lines, so the first one is the header line of a hand history.
        public static IEnumerable<string> GetStrokes(this string s)
        {
            // "\r\n" comes first so a Windows break counts as one break; blank lines are dropped,
            // but lines of spaces are kept.
            return s.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string CutLastChar(this string s)
        {
            return string.IsNullOrEmpty(s) ? s : s.Substring(0, s.Length - 1);
        }

        public static string CutOverflow(this string s, int maxLength)
        {
            // The result can be three characters longer than maxLength: "abcdef" with 3 gives
            // "abc...".
            return s == null || s.Length <= maxLength ? s : s.Substring(0, maxLength) + "...";
        }

        // A caption to show: some text besides blanks.
        public static bool HasCaption(this string s)
        {
            return !string.IsNullOrWhiteSpace(s);
        }

        public static string ToTitleCase(this string s)
        {
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(s);
        }

        public static int CountOf(this string s, char c)
        {
            return s.Count(x => x == c);
        }

        public static string Remove(this string s, string part)
        {
            return s.Replace(part, "");
        }

        // "AhKs" gives "Ah Ks" with the separator " ".
        public static string SplitCards(this string cards, string separator)
        {
            if (cards == null)
                return null;

            var result = new StringBuilder();
            for (var i = 0; i < cards.Length; i += 2)
            {
                if (i > 0)
                    result.Append(separator);
                // An odd length leaves a single last character: "AhK" gives "Ah K".
                result.Append(cards, i, Math.Min(2, cards.Length - i));
            }
            return result.ToString();
        }
    }
}
