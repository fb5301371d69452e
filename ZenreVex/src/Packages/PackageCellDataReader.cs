/*
 * Parses a table cell holding positions into a Positions flag set. Whole-cell aliases are checked
 * first. Any other text is taken apart as a comma-separated list of enum member names, with each
 * match OR-ed into the result and cut out of the text.
 */
using System;
using ZenreVex.Poker;
using EnumHelper = ZenreVex.Common.EnumHelper;
using StringExtensions = Common.StringExtensions;

namespace ZenreVex.Packages
{
    public class PackageCellDataReader
    {
        public static bool TryReadPositions(string text, out Positions pos)
        {
            // Starts empty so the final check can tell whether anything matched; empty, whitespace
            // or unrecognised text returns false.
            pos = 0;

            if (string.IsNullOrWhiteSpace(text))
                return false;

            text = StringExtensions.RemoveSpaces(text);
            text = text.Trim();

            // Only these two aliases ignore case; the aliases in the next switch must match
            // exactly.
            switch (text.ToLower())
            {
                case "total":
                case "any":
                    pos = PositionExtensions.AllPositions;
                    return true;
            }

            switch (text)
            {
                case "Blinds":
                    pos = Positions.SB | Positions.BB;
                    return true;

                case "EP":
                    pos = PositionExtensions.EarlyPositions;
                    return true;

                case "UTG,MP":
                    pos = Positions.MP1 | Positions.MP2;
                    return true;
            }

            // Example "SB,BB": the BB step sees the text end with "BB" and strips it, and the SB
            // step finds "SB," and removes it, so either enum order yields SB | BB. Every name
            // except the last must be followed by a comma to be picked up.
            foreach (Positions option in EnumHelper.GetValues<Positions>())
            {
                string name = option.ToString();

                // An exact match means only one name is left, so the loop can stop.
                if (name == text)
                {
                    pos |= option;
                    break;
                }

                if (text.EndsWith(name))
                {
                    pos |= option;
                    text = text.Remove(text.Length - name.Length, name.Length).Trim();
                }

                if (!text.Contains(name + ","))
                    continue;

                pos |= option;
                text = text.Replace(name + ",", "").Trim();
            }

            return pos != 0;
        }
    }
}
