/*
 * Event data carrying one value of any type, fixed at construction.
 */
using System;

namespace Common
{
    public class SingleValueEventArgs<T> : EventArgs
    {
        public SingleValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
