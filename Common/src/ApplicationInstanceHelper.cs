using System.Threading;

namespace Common
{
    public static class ApplicationInstanceHelper
    {
        // Held for the life of the process; the system releases it when the process ends.
        private static Mutex instanceMutex;

        // Waits up to waitMs for an instance that is closing (e.g. a restart) to end before
        // deciding that another one runs.
        public static bool IsAnotherInstanceExisted(int waitMs)
        {
            instanceMutex = new Mutex(false, @"Local\CalsaLia.SingleInstance");
            try
            {
                return !instanceMutex.WaitOne(waitMs);
            }
            catch (AbandonedMutexException)
            {
                // The previous instance ended without releasing it; the mutex is now ours.
                return false;
            }
        }
    }
}
