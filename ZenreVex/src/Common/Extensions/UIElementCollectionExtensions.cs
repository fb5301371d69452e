/*
 * Returns the first FrameworkElement among a panel's children that satisfies a predicate, or null
 * if none matches.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common.Extensions
{
    public static class UIElementCollectionExtensions
    {
        public static FrameworkElement FirstFrameworkElementOrDefault(this UIElementCollection coll, Func<FrameworkElement, bool> predicate)
        {
            foreach (var element in coll)
            {
                // Children that aren't FrameworkElement are skipped and never reach the predicate.
                if (element is FrameworkElement el
                    && predicate(el))
                {
                    return el;
                }
            }

            return null;
        }
    }
}
