/*
 * Converts compact action stamps, which are strings of the letters X, B, F, C and R, into preflop
 * and postflop row enums, into action type sequences and into readable text, and compares rows by
 * name prefix. Both parse methods follow the same rule: a blank stamp yields None, only its first
 * three characters are looked up, and a miss raises InvalidOperationException. Only the preflop
 * parser maps an unmatched X-prefixed stamp to X. The lookup tables and the row lists without None
 * are static, built once when the class is first used; the tables are only read afterwards.
 */
using ZenreVex.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.Poker
{
    public static class ActionRowsHelper
    {
        /// <summary>
        /// Holds every PostflopActionRows value that passes NotEqual against None, built once at
        /// type initialization. As a public List, the same instance is shared by every caller.
        /// </summary>
        public static readonly List<PostflopActionRows> AvailablePostflopRowsExceptNone =
            EnumHelper.GetValues<PostflopActionRows>().NotEqual(PostflopActionRows.None).ToList();

        /// <summary>
        /// The preflop counterpart, built the same way from PreflopActionRows.
        /// </summary>
        public static readonly List<PreflopActionRows> AvailablePreflopRowsExceptNone =
            EnumHelper.GetValues<PreflopActionRows>().NotEqual(PreflopActionRows.None).ToList();

        /// <summary>
        /// Keys are the enum member names, so a stamp matches only when it spells a member exactly,
        /// and the default comparer is case-sensitive, so "rc" misses. This table has no B rows and
        /// no X row longer than one letter, which is why ToPreflopActionRow needs its own X
        /// fallback after the lookup.
        /// </summary>
        private static readonly Dictionary<string, PreflopActionRows> PreflopDictionary = new Dictionary<string, PreflopActionRows>
        {
            { "F", PreflopActionRows.F },
            { "C", PreflopActionRows.C },
            { PreflopActionRows.CF.ToString(), PreflopActionRows.CF },
            { PreflopActionRows.CC.ToString(), PreflopActionRows.CC },
            { PreflopActionRows.CR.ToString(), PreflopActionRows.CR },
            { PreflopActionRows.CCF.ToString(), PreflopActionRows.CCF },
            { PreflopActionRows.CCC.ToString(), PreflopActionRows.CCC },
            { PreflopActionRows.CCR.ToString(), PreflopActionRows.CCR },
            { PreflopActionRows.CRF.ToString(), PreflopActionRows.CRF },
            { PreflopActionRows.CRC.ToString(), PreflopActionRows.CRC },
            { PreflopActionRows.CRR.ToString(), PreflopActionRows.CRR },
            { "R", PreflopActionRows.R },
            { PreflopActionRows.RF.ToString(), PreflopActionRows.RF },
            { PreflopActionRows.RC.ToString(), PreflopActionRows.RC },
            { PreflopActionRows.RR.ToString(), PreflopActionRows.RR },
            { PreflopActionRows.RCF.ToString(), PreflopActionRows.RCF },
            { PreflopActionRows.RCC.ToString(), PreflopActionRows.RCC },
            { PreflopActionRows.RCR.ToString(), PreflopActionRows.RCR },
            { PreflopActionRows.RRF.ToString(), PreflopActionRows.RRF },
            { PreflopActionRows.RRC.ToString(), PreflopActionRows.RRC },
            { PreflopActionRows.RRR.ToString(), PreflopActionRows.RRR },
            { PreflopActionRows.X.ToString(), PreflopActionRows.X }
        };

        /// <summary>
        /// Adds the X-led and B-led rows that the preflop table lacks. ToPostflopActionRow has no
        /// fallback after the lookup, so the first three letters of every stamp it accepts must
        /// appear here as a key.
        /// </summary>
        private static readonly Dictionary<string, PostflopActionRows> PostflopDictionary = new Dictionary<string, PostflopActionRows>
        {
            { "F", PostflopActionRows.F },
            { "C", PostflopActionRows.C },
            { PostflopActionRows.CF.ToString(), PostflopActionRows.CF },
            { PostflopActionRows.CC.ToString(), PostflopActionRows.CC },
            { PostflopActionRows.CR.ToString(), PostflopActionRows.CR },
            { PostflopActionRows.CCF.ToString(), PostflopActionRows.CCF },
            { PostflopActionRows.CCC.ToString(), PostflopActionRows.CCC },
            { PostflopActionRows.CCR.ToString(), PostflopActionRows.CCR },
            { PostflopActionRows.CRF.ToString(), PostflopActionRows.CRF },
            { PostflopActionRows.CRC.ToString(), PostflopActionRows.CRC },
            { PostflopActionRows.CRR.ToString(), PostflopActionRows.CRR },
            { "R", PostflopActionRows.R },
            { PostflopActionRows.RF.ToString(), PostflopActionRows.RF },
            { PostflopActionRows.RC.ToString(), PostflopActionRows.RC },
            { PostflopActionRows.RR.ToString(), PostflopActionRows.RR },
            { PostflopActionRows.RCF.ToString(), PostflopActionRows.RCF },
            { PostflopActionRows.RCC.ToString(), PostflopActionRows.RCC },
            { PostflopActionRows.RCR.ToString(), PostflopActionRows.RCR },
            { PostflopActionRows.RRF.ToString(), PostflopActionRows.RRF },
            { PostflopActionRows.RRC.ToString(), PostflopActionRows.RRC },
            { PostflopActionRows.RRR.ToString(), PostflopActionRows.RRR },
            { PostflopActionRows.X.ToString(), PostflopActionRows.X },
            { PostflopActionRows.XF.ToString(), PostflopActionRows.XF },
            { PostflopActionRows.XC.ToString(), PostflopActionRows.XC },
            { PostflopActionRows.XR.ToString(), PostflopActionRows.XR },
            { PostflopActionRows.XCF.ToString(), PostflopActionRows.XCF },
            { PostflopActionRows.XCC.ToString(), PostflopActionRows.XCC },
            { PostflopActionRows.XCR.ToString(), PostflopActionRows.XCR },
            { PostflopActionRows.XRF.ToString(), PostflopActionRows.XRF },
            { PostflopActionRows.XRC.ToString(), PostflopActionRows.XRC },
            { PostflopActionRows.XRR.ToString(), PostflopActionRows.XRR },
            { PostflopActionRows.B.ToString(), PostflopActionRows.B },
            { PostflopActionRows.BF.ToString(), PostflopActionRows.BF },
            { PostflopActionRows.BC.ToString(), PostflopActionRows.BC },
            { PostflopActionRows.BR.ToString(), PostflopActionRows.BR },
            { PostflopActionRows.BCF.ToString(), PostflopActionRows.BCF },
            { PostflopActionRows.BCC.ToString(), PostflopActionRows.BCC },
            { PostflopActionRows.BCR.ToString(), PostflopActionRows.BCR },
            { PostflopActionRows.BRF.ToString(), PostflopActionRows.BRF },
            { PostflopActionRows.BRC.ToString(), PostflopActionRows.BRC },
            { PostflopActionRows.BRR.ToString(), PostflopActionRows.BRR }
        };

        /// <summary>
        /// Maps a stamp to its preflop row using at most its first three actions. For example,
        /// "RCRF" is cut to "RCR" and returns RCR, and "XC" misses the table but starts with X, so
        /// it returns X. "BC" throws.
        /// </summary>
        public static PreflopActionRows ToPreflopActionRow(string actionStamp)
        {
            if (string.IsNullOrWhiteSpace(actionStamp))
            {
                return PreflopActionRows.None;
            }

            // Rows go only three actions deep, so a longer stamp is grouped under its three-letter
            // prefix.
            if (actionStamp.Length > 3)
            {
                actionStamp = actionStamp.Substring(0, 3);
            }

            if (PreflopDictionary.TryGetValue(actionStamp, out var preflopRow))
            {
                return preflopRow;
            }

            // handle option check
            if (actionStamp.StartsWith("X"))
            {
                return PreflopActionRows.X;
            }

            throw new InvalidOperationException($"Can't convert actionStamp '{actionStamp}' to PreflopActionRow");
        }

        /// <summary>
        /// Uses the same truncation and lookup as the preflop version but has no X fallback,
        /// because this table holds the X rows itself. For example, "XRRC" becomes "XRR" and
        /// returns XRR. An empty or whitespace stamp returns None instead of throwing.
        /// </summary>
        public static PostflopActionRows ToPostflopActionRow(string actionStamp)
        {
            if (string.IsNullOrWhiteSpace(actionStamp))
            {
                return PostflopActionRows.None;
            }

            if (actionStamp.Length > 3)
            {
                actionStamp = actionStamp.Substring(0, 3);
            }

            if (PostflopDictionary.TryGetValue(actionStamp, out PostflopActionRows postflopRow))
            {
                return postflopRow;
            }

            throw new InvalidOperationException($"Can't convert actionStamp '{actionStamp}' to PostflopActionRow");
        }

        /// <summary>
        /// A lazy iterator that yields one ActionTypes per recognized letter, in stamp order,
        /// across the whole stamp with no three-letter cut; any other character is skipped. For
        /// example, "XRC" yields Check, Raise, Call. A null stamp throws only when the sequence is
        /// enumerated, not at the call itself.
        /// </summary>
        public static IEnumerable<ActionTypes> ActionStampToActionTypes(string actionStamp)
        {
            foreach (char ch in actionStamp)
            {
                if (ch == 'X')
                {
                    yield return ActionTypes.Check;
                }

                if (ch == 'B')
                {
                    yield return ActionTypes.Bet;
                }

                if (ch == 'F')
                {
                    yield return ActionTypes.Fold;
                }

                if (ch == 'C')
                {
                    yield return ActionTypes.Call;
                }

                if (ch == 'R')
                {
                    yield return ActionTypes.Raise;
                }
            }
        }

        /// <summary>
        /// Spells each letter as a word followed by a space, then passes the result to CutLastChar
        /// to drop the space added after the last character. For example, "BC" builds "Bet Call "
        /// and returns "Bet Call". Unlike the parsers, this method reads the whole stamp.
        /// </summary>
        public static string ActionStampToFullActionsString(string actionStamp)
        {
            string actionText = null;
            foreach (char ch in actionStamp)
            {
                if (ch == 'X')
                {
                    actionText += "Check";
                }

                if (ch == 'B')
                {
                    actionText += "Bet";
                }

                if (ch == 'F')
                {
                    actionText += "Fold";
                }

                if (ch == 'C')
                {
                    actionText += "Call";
                }

                if (ch == 'R')
                {
                    actionText += "Raise";
                }

                actionText += " ";
            }

            return actionText.CutLastChar();
        }

        /// <summary>
        /// A prefix test on enum names, so RC.StartsWith(R) and R.StartsWith(R) are both true while
        /// R.StartsWith(RC) is false. It tells whether one row continues the action sequence of
        /// another.
        /// </summary>
        public static bool StartsWith(this PreflopActionRows row, PreflopActionRows subRow)
        {
            return row.ToString().StartsWith(subRow.ToString());
        }

        /// <summary>
        /// The postflop counterpart. For example, XRC.StartsWith(XR) is true and XRC.StartsWith(B)
        /// is false.
        /// </summary>
        public static bool StartsWith(this PostflopActionRows row, PostflopActionRows subRow)
        {
            return row.ToString().StartsWith(subRow.ToString());
        }
    }
}
