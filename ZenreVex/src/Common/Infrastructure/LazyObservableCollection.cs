/*
 * Holds two observable collections that are filled from other data. The lazy collection appends
 * items one at a time: first from a prefetched list, then by running the abstract LoadItem for
 * each key on a background task. A single cursor, LoadedItemIndex, indexes both the prefetched
 * list and the key list. The sync collection mirrors another collection's change notifications
 * through a converter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Common;
using Gurock.SmartInspect;
using ZenreVex.DataView;

namespace ZenreVex.Common.Infrastructure
{
    /// <summary>
    ///     Lazy loading observable collection
    /// </summary>
    /// <typeparam name="TKey">Any unique data descriptor like item id, data filename, etc</typeparam>
    /// <typeparam name="TValue">Data type</typeparam>
    public abstract class LazyObservableCollection<TKey, TValue> : ThreadSafeObservableCollection<TValue>
    {
        private readonly object _lockObject = new object();
        private readonly List<TKey> _loadableKeys;
        private readonly SessionAdvanced _log;
        private readonly List<TValue> _prefetchedValues;
        /// <summary>
        /// When set, a batch load gives up after twice the requested count of attempts, so failing
        /// keys can't keep it running.
        /// </summary>
        public bool BreakOnFails = true;
        /// <summary>
        /// Only a request made while a batch is running stops it, because the flag is cleared at
        /// the start and end of each batch.
        /// </summary>
        public bool CancelLoadingRequested;
        /// <summary>
        /// This is the index of the last position consumed, whether or not it produced a value; -1
        /// means nothing has been loaded yet.
        /// </summary>
        private int _loadedItemIndex = -1;

        protected LazyObservableCollection(List<TKey> keys, List<TValue> initialValues = null, SessionAdvanced log = null)
            : base(initialValues)
        {
            _loadableKeys = keys;
            _prefetchedValues = initialValues;
            _log = log ?? LogSessions.Main;

            if (initialValues != null)
            {
                // The cursor starts at the last initial value. Prefetched values are therefore
                // read again only after ClearItems resets it, and key loading starts at the key
                // with the same index as the first position after them.
                LoadedItemIndex = initialValues.Count - 1;
            }
        }

        public int LoadedItemIndex
        {
            get => _loadedItemIndex;
            private set => _loadedItemIndex = value;
        }

        public async Task<int> LoadNextAsync(int count)
        {
            var loaded = 0;
            var attempts = 0;
            CancelLoadingRequested = false;
            // For example, with count 5 and BreakOnFails, at most 10 loads run; a load that
            // returns null uses an attempt without raising the loaded total.
            while (HasItemsToLoad() && loaded < count && (!BreakOnFails || attempts < 2 * count) && !CancelLoadingRequested)
            {
                var value = await LoadNextAsync();

                if (value != null) loaded++;
                attempts++;
            }

            CancelLoadingRequested = false;
            // The result is the number of values actually obtained, which can be less than count.
            return loaded;
        }

        /// <summary>
        ///     Loading key exists or number of prefetched items is greater than current item index
        /// </summary>
        public bool HasItemsToLoad() => (_prefetchedValues != null && _prefetchedValues.Count > LoadedItemIndex + 1) ||
                                        _loadableKeys.Count > LoadedItemIndex + 1;

        public virtual async Task<TValue> LoadNextAsync()
        {
            // Prefetched values are used before any key is loaded.
            if (_prefetchedValues != null && _prefetchedValues.Count > LoadedItemIndex + 1)
            {
                var value = _prefetchedValues[LoadedItemIndex + 1];
                if (value != null)
                {
                    Add(value);
                }

                LoadedItemIndex++;

                return value;
            }

            if (_loadableKeys.Count > LoadedItemIndex + 1)
            {
                var value = await Task<TValue>.Factory
                    .StartNew(() =>
                        {
                            try
                            {
                                // The cursor is read on the worker thread and advanced only after
                                // the await, so overlapping calls could read the same position.
                                return LoadItem(_loadableKeys[LoadedItemIndex + 1]);
                            }
                            catch (Exception e)
                            {
                                // Failures are logged as warnings and turned into a default value,
                                // so one bad key doesn't stop the loading.
                                _log?.LogExceptionUnique($"in {GetType().Name}.LoadNextAsync", e, GetType().Name, Level.Warning);
                                return default;
                            }
                        }
                    );
                if (value != null)
                {
                    Add(value);
                }

                //add even if it is null
                LoadedItemIndex++;
                return value;
            }

            return default;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // After a reset, loading starts again from the first prefetched value or key.
            LoadedItemIndex = -1;
        }

        public abstract TValue LoadItem(TKey key);
    }

    /// <summary>
    /// Keeps a converted copy of a source collection, position for position, by replaying its
    /// change notifications; Converter must be set before any notification arrives.
    /// </summary>
    public class SyncObservableCollection<TIn, TOut> : ObservableCollection<TOut>
    {
        private readonly ObservableCollection<TIn> _collection;
        public IConverter<TIn, TOut> Converter;

        private void _collection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Converted items are inserted at the same indices as in the source.
                    for (var index = 0; index < e.NewItems.Count; index++)
                    {
                        Insert(e.NewStartingIndex + index, Converter.Convert((TIn) e.NewItems[index]));
                    }

                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    for (var index = 0; index < e.OldItems.Count; index++)
                    {
                        // Removing repeatedly at the start index drops the whole removed range,
                        // since later items shift down each time.
                        RemoveAt(e.OldStartingIndex);
                    }

                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // Replace and Move notifications fall through the switch and leave this copy
                    // unchanged.
                    Clear();
                    for (var index = 0; index < (e.NewItems?.Count ?? 0); index++)
                    {
                        Add(Converter.Convert((TIn) e.NewItems[index]));
                    }

                    break;
            }
        }
    }
}
