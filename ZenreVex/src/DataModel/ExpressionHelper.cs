using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    // An expression stat's formula names other stats in brackets, e.g. "[3bet] - [Fold to 4bet]";
    // each stands for the value in percent of the saved filter of that name.
    public static class ExpressionHelper
    {
        private static readonly Regex StatName = new Regex(@"\[([^\]]+)\]");

        public static IEnumerable<string> GetStatNames(string expression)
        {
            return StatName.Matches(expression ?? string.Empty).Cast<Match>().Select(x => x.Groups[1].Value).Distinct();
        }

        // The formula's value, or null when a named stat has no value or the formula can't be
        // computed.
        public static object TryEvaluate(string expression, GameTypeStatData data)
        {
            try
            {
                var filters = Workflow.Get<Repository<Filter>>().ListObjects;
                var ncalc = new NCalc.Expression(expression);
                foreach (var name in GetStatNames(expression))
                {
                    var filter = filters.FirstOrDefault(x => x.Name == name);
                    var value = filter == null ? null : data?.GetStatData(filter.Id)?.StatValueDouble();
                    if (value == null)
                        return null;
                    ncalc.Parameters[name] = value.Value;
                }
                return Convert.ToDouble(ncalc.Evaluate());
            }
            catch (Exception e)
            {
                LogSessions.Main.LogExceptionUnique("Can't evaluate expression " + expression, e);
                return null;
            }
        }
    }
}
