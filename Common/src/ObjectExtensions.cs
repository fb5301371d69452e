/*
 * Do runs an action on a value and returns that same value for chaining; Cast is a plain explicit
 * cast that throws on a type mismatch.
 */
using System;

namespace Common
{
    public static class ObjectExtensions
    {
        public static T Do<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }

        public static T Cast<T>(this object obj)
        {
            return (T)obj;
        }
    }
}
