/*
 * Makes display text from parameter data: a dictionary of values becomes one font-styled Run per
 * entry, and an ActionParameters name is split into words at changes of case and digits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Documents;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    // Text of a parameter set, made from the parameters' names: one line per parameter.
    public static class AutoDescriptionHelper
    {
        public static IEnumerable<Run> GetDescription<T>(Dictionary<T, double> pars, Func<T, string> describe)
        {
            foreach (var par in pars)
            {
                // The runs are made lazily as the caller enumerates; the invariant culture prints
                // 2.5 as "2.5" on any system locale.
                yield return new Run(describe(par.Key) + ": " + par.Value.ToString(CultureInfo.InvariantCulture))
                    .WithFontOptions(ConfigFilterDescription.I.DetailsFont);
            }
        }

        // "AmountInBBLeft" gives "Amount in BB left".
        public static string GetDescription(ActionParameters par)
        {
            string[] words = Regex.Split(par.ToString(), "(?<=[a-z])(?=[A-Z0-9])|(?<=[0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])");
            // Starts at 1, so the first word keeps its capital. A later word is lowercased only
            // when its second letter is lowercase, so acronyms such as "BB" and one-letter words
            // stay as they are.
            for (int i = 1; i < words.Length; i++)
            {
                if (words[i].Length > 1 && char.IsLower(words[i][1]))
                    words[i] = words[i].ToLowerInvariant();
            }

            return string.Join(" ", words);
        }
    }
}
