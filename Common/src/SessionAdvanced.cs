using System;
using System.Collections.Generic;
using Gurock.SmartInspect;

namespace Common
{
    public class SessionAdvanced : Session
    {
        private readonly HashSet<string> loggedKeys = new HashSet<string>();
        private readonly Dictionary<string, int> counters = new Dictionary<string, int>();

        public SessionAdvanced(SmartInspect parent, string name)
            : base(parent, name)
        {
        }

        public void LogException(string title, Exception ex, Level level)
        {
            Log(level, title, ex?.ToString());
        }

        // Without a key the title, exception type and message make the key, so an exception that
        // repeats in a loop is logged the first time only. An inactive session uses up no key.
        public void LogExceptionUnique(string title, Exception ex, string key = null, Level level = Level.Error)
        {
            if (Active && FirstTime(key ?? title + "|" + ex?.GetType().FullName + "|" + ex?.Message))
                LogException(title, ex, level);
        }

        public void LogErrorUnqiue(string message, string key = null, Level level = Level.Error)
        {
            if (Active && FirstTime(key ?? message))
                Log(level, message);
        }

        public void IncCounter(string name)
        {
            int value;
            lock (counters)
            {
                counters.TryGetValue(name, out value);
                counters[name] = ++value;
            }
            Log(Level.Message, name + " = " + value);
        }

        private bool FirstTime(string key)
        {
            lock (loggedKeys)
                return loggedKeys.Add(key);
        }
    }

    public static class SessionAdvancedExtensions
    {
        // Yields the items until the source throws; the exception is logged and ends the
        // sequence instead of reaching the caller.
        public static IEnumerable<T> EnumerateCatch<T>(this IEnumerable<T> source, SessionAdvanced log)
        {
            IEnumerator<T> enumerator;
            try
            {
                enumerator = source.GetEnumerator();
            }
            catch (Exception ex)
            {
                log.LogException("in EnumerateCatch", ex);
                yield break;
            }

            using (enumerator)
            {
                while (true)
                {
                    try
                    {
                        if (!enumerator.MoveNext())
                            yield break;
                    }
                    catch (Exception ex)
                    {
                        log.LogException("in EnumerateCatch", ex);
                        yield break;
                    }
                    yield return enumerator.Current;
                }
            }
        }
    }
}
