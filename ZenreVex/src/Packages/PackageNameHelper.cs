/*
 * Builds and edits stat names of the form "Name [p1; p2]", where the bracketed part is a
 * semicolon-separated parameter list. Most editors read the list with GetParameters, drop or add
 * entries, and write it back through ReplaceParameters. That method strips the old brackets and
 * has SetParameters sort the list with StatParameterPriorityComparer, so the position where an
 * entry is inserted does not decide its final order. Other helpers append text to the name part,
 * ahead of the brackets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;
using EnumHelper = ZenreVex.Common.EnumHelper;
using LinqExtensions = Common.LinqExtensions;
using StringExtensions = Common.StringExtensions;

namespace ZenreVex.Packages
{
    public class PackageNameHelper
    {
        public static string SetPositions(Positions playerPositions, string statName)
        {
            var pars = GetParameters(statName);

            LinqExtensions.Remove(pars, IsPositionParameter);

            // Inserting at the front has no lasting effect on order, because SetParameters
            // re-sorts the list and places position parameters last.
            pars.Insert(0, playerPositions.ToStringRepresentation());

            return ReplaceParameters(statName, pars);
        }

        public static string SetPositionsVsPositions(Positions playerPositions, Positions villainPositions, string statName)
        {
            // If either side is all positions, the one-sided form is used; all versus all has no
            // form and throws.
            var allPositions = PositionExtensions.AllPositions;

            if (playerPositions == allPositions && villainPositions == allPositions)
                throw new InvalidOperationException("Can't build stat name for all vs all positions");

            if (villainPositions == allPositions)
                return SetPositions(playerPositions, statName);

            if (playerPositions == allPositions)
                return SetVsPositions(villainPositions, statName);

            var pars = GetParameters(statName);

            LinqExtensions.Remove(pars, IsPositionParameter);

            pars.Insert(0, string.Format("{0} vs {1}", playerPositions.ToStringRepresentation(), villainPositions.ToStringRepresentation()));

            return ReplaceParameters(statName, pars);
        }

        public static string SetVsPositions(Positions villainPositions, string statName)
        {
            var pars = GetParameters(statName);

            LinqExtensions.Remove(pars, IsPositionParameter);

            pars.Insert(0, string.Format("vs {0}", villainPositions.ToStringRepresentation()));

            return ReplaceParameters(statName, pars);
        }

        public static string SetBetSizingInBB(double left, double right, string statName)
        {
            var pars = GetParameters(statName);

            LinqExtensions.Remove(pars, IsBetSizingParameter);

            // Example: left 2 with right 3.5 gives "2-3.5bb", and right +∞ gives "2bb+"; numbers
            // are formatted with the current culture.
            string bb = string.Format("{0}", left);

            if (double.IsPositiveInfinity(right))
                bb += "bb+";
            else
                bb += "-" + right + "bb";

            pars.Add(bb);

            return ReplaceParameters(statName, pars);
        }
        
        public static bool ContainsParameters(string statName) => statName.Contains("[");

        public static bool ContainsPosition(string statName) => GetParameters(statName).Any(IsPositionParameter);

        public static bool IsPositionParameter(string parameter)
        {
            // This is a substring test: a parameter counts as a position if any enum member name
            // appears anywhere in it.
            return EnumHelper.GetValues<Positions>().Any(x => parameter.Contains(x.ToString()));
        }

        public static bool IsBetSizingParameter(string parameter)
        {
            // The test is case-sensitive.
            return parameter.Contains("bb");
        }
        
        public static List<string> GetParameters(string statName)
        {
            // A name without brackets yields an empty list, never null; entries are trimmed, so "X
            // [IP ; 2bb+]" gives "IP" and "2bb+".
            return GetParametersString(statName)?.Split(';').Select(x => x.Trim()).ToList() ?? new List<string>();
        }

        public static string GetParametersString(string statName)
        {
            return StringExtensions.BetweenFirstAndNext(statName, "[", "]", 0)?.Trim();
        }

        public static string RemoveParameters(string statName)
        {
            if (!ContainsParameters(statName))
                return statName;

            int indexBegin = statName.IndexOf('[');
            int indexEnd = statName.IndexOf(']');

            // Cuts from the first '[' through the first ']' inclusive, then trims the space that
            // separated the name from the list.
            return statName.Remove(indexBegin, (indexEnd - indexBegin) + 1).Trim();
        }

        public static string SetParameters(string statName, IEnumerable<string> parameters)
        {
            var list = parameters.ToList();

            // Значит мы хотим убрать все параметры, что мы и так уже сделали
            if (!list.Any())
                return statName;

            // The comparer throws InvalidOperationException whenever it compares a parameter that
            // is not a position, not a bet size and not in its priority list.
            list.Sort(new StatParameterPriorityComparer());

            return $"{statName} [{LinqExtensions.AggregateToStr(list, "; ").Trim()}]";
        }

        public static string ReplaceParameters(string statName, IEnumerable<string> parameters)
        {
            var clearStatName = RemoveParameters(statName);

            return SetParameters(clearStatName, parameters);
        }

        public static string ReplaceParameters(string statName, string parameters)
        {
            // This overload inserts the text verbatim, without sorting, and adds brackets even
            // when the text is empty.
            return RemoveParameters(statName).Trim() + " [" + parameters + "]";
        }

        public static string AddParameter(string statName, string parameter)
        {
            var list = GetParameters(statName);

            // Duplicates are kept here; RemoveDuplicatePars removes them.
            list.Add(parameter);

            statName = RemoveParameters(statName);

            return SetParameters(statName, list);
        }

        public static string AddSuffix(string statName, string suffix)
        {
            if (statName == null)
                return suffix;

            var indexPar = statName.IndexOf(" [", StringComparison.Ordinal);

            // The suffix goes before the parameter list, so "Raise [IP]" with "-Call" becomes
            // "Raise-Call [IP]"; a null name yields just the suffix.
            return indexPar != -1 ? statName.Insert(indexPar, suffix) : statName + suffix;
        }
        
        public static string AddAction(string statName, ActionTypes action)
        {
            var names = EnumHelper.GetValues<ActionTypes>().Select(x => x.ToString())
                .Union(new List<string>() { "Limp", "Donk", "CBet" });

            // When the name part already ends with an action word, a hyphen is added, so "Limp"
            // becomes "Limp-" followed by the action; otherwise the action name is appended
            // directly.
            if (statName != null && names.Any(x => RemoveParameters(statName).Trim().EndsWith(x)))
                return AddSuffix(statName, "-" + action);
            return AddSuffix(statName, action.ToString());
        }

        public static string AddStreet(string statName)
        {
            // A name ending in "|" or ":" only needs a space. Otherwise the first street gets ": "
            // and later ones " | ", so "Preflop" becomes "Preflop: " and "Preflop: Raise" becomes
            // "Preflop: Raise | ". The ':' check scans the whole string, brackets included.
            if (RemoveParameters(statName).Trim().EndsWith("|") || RemoveParameters(statName).Trim().EndsWith(":"))
                return AddSuffix(statName, " ");

            return AddSuffix(statName, statName.Contains(":") ? " | " : ": ");
        }

        public static string RemoveDuplicatePars(string statName)
        {
            return ReplaceParameters(statName, GetParameters(statName).Distinct());
        }

        public static string SortParameters(string statName)
        {
            if(string.IsNullOrEmpty(statName))
                throw new ArgumentException("Value cannot be null or empty.", nameof(statName));

            var parameters = GetParameters(statName);

            if(parameters == null)
                return statName;

            // This sorts in descending order, the reverse of SetParameters: positions come first,
            // then bet sizes, then the priority list from its end.
            var sorted = parameters.OrderByDescending(x => x, new StatParameterPriorityComparer()).ToList();

            return sorted.Count > 0 ? ReplaceParameters(statName, sorted) : statName;
        }

        public static string AddSpaceAfter(string str, string statName)
        {
            // Example with ":": "A:B" becomes "A: B", and "A: B" first becomes "A:  B" and then
            // returns to "A: B".
            return statName.Replace(str, str + " ").Replace("  ", " ");
        }
    }
}
