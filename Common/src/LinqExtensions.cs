/*
 * Small, independent helpers for sequences, lists and dictionaries: joining to strings, filtering,
 * in-place ordering, index combinations, min/max checks and dictionary lookups that do not throw.
 * Most are extension methods, but Remove and the two-argument AggregateToStr are plain static
 * calls. No helper keeps state between calls. SortBy and InsertAndRefresh change the list they are
 * given rather than returning a copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class LinqExtensions
    {
        /// <summary>
        /// Removes every matching item, not only the first.
        /// </summary>
        public static void Remove<T>(List<T> list, Func<T, bool> match)
        {
            list.RemoveAll(x => match(x));
        }

        /// <summary>
        /// Unlike the overload below, this is not an extension method; an empty sequence gives an
        /// empty string.
        /// </summary>
        public static string AggregateToStr(IEnumerable<string> items, string separator)
        {
            return string.Join(separator, items);
        }

        public static string AggregateToStr<T>(this IEnumerable<T> items, Func<T, string> selector, string separator)
        {
            return string.Join(separator, items.Select(selector));
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> items)
        {
            return items.Where(x => x != null);
        }

        public static List<TResult> ToList<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector)
        {
            return items.Select(selector).ToList();
        }

        public static IEnumerable<T> NotEqual<T>(this IEnumerable<T> items, T value)
        {
            return items.Where(x => !EqualityComparer<T>.Default.Equals(x, value));
        }

        // Stable, so items with equal keys keep their order.
        public static void SortBy<T>(this List<T> list, Func<T, int> key)
        {
            // The sorted copy is built before Clear, so the same list instance ends up ordered for
            // every holder of it.
            var sorted = list.OrderBy(key).ToList();
            list.Clear();
            list.AddRange(sorted);
        }

        // An equal item already in the list moves to the index instead of being duplicated.
        public static void InsertAndRefresh<T>(this IList<T> list, int index, T item)
        {
            list.Remove(item);
            // For example, with [a,b,c] and c inserted at 3, removing c leaves two items, so
            // Math.Min gives 2 and c goes to the end instead of Insert throwing.
            list.Insert(Math.Min(index, list.Count), item);
        }

        public static IEnumerable<T> ToIEnumerableWithSingleItem<T>(this T item)
        {
            yield return item;
        }

        // Combinations by position, in lexicographic order of the indexes: equal values at
        // different positions give separate combinations.
        public static IEnumerable<IEnumerable<int>> GetCombo(this IList<int> items, int k)
        {
            if (k <= 0 || k > items.Count)
                yield break;

            var indexes = Enumerable.Range(0, k).ToArray();
            while (true)
            {
                // Each combination is a new list, so a caller can keep earlier ones while the
                // index array changes.
                yield return indexes.Select(i => items[i]).ToList();

                var pos = k - 1;
                // Finds the rightmost index that can still grow; index pos can reach at most Count
                // - k + pos. For 4 items and k = 2, the index pairs run 01, 02, 03, 12, 13, 23,
                // and after 23 pos drops below zero.
                while (pos >= 0 && indexes[pos] == items.Count - k + pos)
                    pos--;
                if (pos < 0)
                    yield break;

                indexes[pos]++;
                // The indexes after pos are reset to consecutive values so they keep rising; for
                // example, 03 becomes 12.
                for (var i = pos + 1; i < k; i++)
                    indexes[i] = indexes[i - 1] + 1;
            }
        }

        public static bool IsDistinct<T>(this IEnumerable<T> items)
        {
            var seen = new HashSet<T>();
            // All stops at the first Add that returns false, so the scan ends at the first
            // duplicate; an empty sequence counts as distinct.
            return items.All(seen.Add);
        }

        public static void GetMinMax(this List<int> items, ref int min, ref int max)
        {
            // An empty list makes Min throw before either ref is set.
            min = items.Min();
            max = items.Max();
        }

        // True when the distinct values make an unbroken run, such as 5-6-7-8.
        public static bool IsInARowForDistinct(this List<int> items)
        {
            var distinct = items.Distinct().ToList();
            // For example, 7,5,6,6,8 has the distinct values 7,5,6,8, and 8 - 5 = 3 = 4 - 1, so
            // the result is true; an empty list gives false.
            return distinct.Count > 0 && distinct.Max() - distinct.Min() == distinct.Count - 1;
        }

        public static double MaxOrDefault<T>(this IEnumerable<T> items, Func<T, double> selector)
        {
            // DefaultIfEmpty adds 0 only when the sequence is empty, so all-negative values still
            // give a negative maximum.
            return items.Select(selector).DefaultIfEmpty(0).Max();
        }

        // The first item with the largest key; default when there are no items.
        public static T WithMaxValue<T>(this IEnumerable<T> items, Func<T, int> key)
        {
            var result = default(T);
            var max = int.MinValue;
            var any = false;
            foreach (var item in items)
            {
                var value = key(item);
                // The any flag lets the first item win even when its key is int.MinValue, and the
                // strict > keeps the earliest item on ties.
                if (!any || value > max)
                {
                    result = item;
                    max = value;
                    any = true;
                }
            }
            return result;
        }

        public static void AddIfNotContains<T>(this ICollection<T> collection, T item)
        {
            if (!collection.Contains(item))
                collection.Add(item);
        }

        public static bool RemoveIfExists<T>(this ICollection<T> collection, T item)
        {
            return collection.Remove(item);
        }

        public static bool RemoveIfExists<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            return dict.Remove(key);
        }

        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            return dict.TryGetValue(key, out var value) ? value : default(TValue);
        }

        public static void AddOrSet<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            dict[key] = value;
        }

        public static bool RemoveFirstValue<TKey, TValue>(this IDictionary<TKey, TValue> dict, TValue value)
        {
            foreach (var pair in dict)
            {
                // Returning right after Remove means enumeration never continues over the changed
                // dictionary.
                if (EqualityComparer<TValue>.Default.Equals(pair.Value, value))
                    return dict.Remove(pair.Key);
            }
            return false;
        }

        public static void AddOrAddToList<TKey, TValue>(this IDictionary<TKey, List<TValue>> dict, TKey key, TValue value)
        {
            if (!dict.TryGetValue(key, out var list))
                dict[key] = list = new List<TValue>();
            list.Add(value);
        }
    }
}
