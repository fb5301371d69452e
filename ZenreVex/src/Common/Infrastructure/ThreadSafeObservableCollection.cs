using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace ZenreVex.Common.Infrastructure
{
    // A change made on another thread is sent to the thread that created the collection (the UI
    // thread for a bound list), so bound views hear of it on their own thread.
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        private readonly object _lock = new object();
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private readonly int _threadId = Thread.CurrentThread.ManagedThreadId;

        public ThreadSafeObservableCollection(List<T> initial = null)
            : base(initial ?? new List<T>())
        {
        }

        protected override void InsertItem(int index, T item) => Run(() => base.InsertItem(index, item));

        protected override void RemoveItem(int index) => Run(() => base.RemoveItem(index));

        protected override void SetItem(int index, T item) => Run(() => base.SetItem(index, item));

        protected override void MoveItem(int oldIndex, int newIndex) => Run(() => base.MoveItem(oldIndex, newIndex));

        protected override void ClearItems() => Run(() => base.ClearItems());

        private void Run(Action action)
        {
            Action locked = () =>
            {
                lock (_lock)
                    action();
            };
            if (_context == null || Thread.CurrentThread.ManagedThreadId == _threadId)
                locked();
            else
                _context.Send(x => locked(), null);
        }
    }
}
