/*
 * Drives LazyObservableCollection through a subclass whose loader gives nothing for even keys and
 * throws on key 5. The tests check how many items each LoadNextAsync call adds, that empty and
 * failing keys are passed over, that values given up front take the place of the first keys, and
 * that Clear starts loading again from the first key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using ZenreVex.Common.Infrastructure;

namespace CalsaLia.Tests.Config
{
    public class LazyObservableCollectionTests
    {
        // Even keys give nothing and key 5 fails.
        private class OddKeys : LazyObservableCollection<int, string>
        {
            public OddKeys(List<int> keys, List<string> initialValues = null)
                : base(keys, initialValues)
            {
            }

            public override string LoadItem(int key)
            {
                if (key == 5)
                    throw new InvalidOperationException();
                // A null result is a key that yields no item, and the collection moves on past it.
                return key % 2 == 0 ? null : key.ToString();
            }
        }

        [Fact]
        public async Task LoadsTheRequestedNumberOfItemsSkippingEmptyAndFailedKeys()
        {
            var items = new OddKeys(new List<int> { 1, 2, 3, 4, 5, 6, 7 });

            // To get two items it tries keys 1, 2 and 3; key 2 gives nothing, so "1" and "3" are
            // added.
            Assert.Equal(2, await items.LoadNextAsync(2));
            Assert.Equal(new[] { "1", "3" }, items);

            // Two tries per requested item at most: keys 4, 5 give nothing, so 6 and 7 wait.
            Assert.Equal(0, await items.LoadNextAsync(1));
            Assert.True(items.HasItemsToLoad());
            Assert.Equal(1, await items.LoadNextAsync(1));
            Assert.Equal(new[] { "1", "3", "7" }, items);
            Assert.False(items.HasItemsToLoad());
        }

        [Fact]
        public async Task PrefetchedValuesStandForTheFirstKeysAndClearStartsAgain()
        {
            var items = new OddKeys(new List<int> { 1, 2, 3 }, new List<string> { "a", "b" });

            Assert.Equal(new[] { "a", "b" }, items);
            // "a" and "b" stand for keys 1 and 2, so loading goes on at key 3, the only key left:
            // five were asked for but one is added.
            Assert.Equal(1, await items.LoadNextAsync(5));
            Assert.Equal(new[] { "a", "b", "3" }, items);

            items.Clear();
            // After Clear the first prefetched value comes back for key 1 before any key is
            // loaded.
            Assert.Equal(1, await items.LoadNextAsync(1));
            Assert.Equal(new[] { "a" }, items);
        }
    }
}
