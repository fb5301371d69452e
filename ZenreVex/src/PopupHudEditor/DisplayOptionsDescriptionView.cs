/*
 * Shows a DisplayOptions as text by reflection: each public instance field whose described value
 * differs from a new object's is listed as its name and value.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    // The conditions that differ from "always shown", one per line.
    public class DisplayOptionsDescriptionView : TextBlock
    {
        public DisplayOptionsDescriptionView(DisplayOptionsViewModel displayOptions)
        {
            var options = displayOptions.GetModel();
            var defaults = DisplayOptions.Default;
            // Comparing the described strings rather than the objects themselves makes two ranges
            // or lists with the same content count as equal. Only fields are read, not properties.
            Text = string.Join(Environment.NewLine, typeof(DisplayOptions).GetFields()
                .Where(x => !x.IsStatic && Describe(x.GetValue(options)) != Describe(x.GetValue(defaults)))
                .Select(x => x.Name + ": " + Describe(x.GetValue(options))));
        }

        private static string Describe(object value)
        {
            if (value is Range range)
                return range.Left + " - " + range.Right;
            // Strings are IEnumerable too, so they are excluded here to avoid listing their
            // characters.
            if (value is IEnumerable items && !(value is string))
                return string.Join(", ", items.Cast<object>());
            return value?.ToString();
        }
    }
}
