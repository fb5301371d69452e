using System;
using System.Threading.Tasks;

namespace Common
{
    public static class ActionDelayHelper
    {
        // Waits, then runs the action only if stillWanted says it is still needed. Awaited on
        // the UI thread, both delegates run there too.
        public static async Task ExecuteWithDelayAsync(Action action, Func<bool> stillWanted, int delayMs)
        {
            await Task.Delay(delayMs);
            if (stillWanted())
                action();
        }
    }
}
