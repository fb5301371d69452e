namespace ZenreVex.Common
{
    public static class UpdateFirstRunner
    {
        /// <summary>
        /// Makes the update unless it was made before, and records it as made.
        /// </summary>
        public static void Run(FirstRunUpdate update)
        {
            var name = update.GetType().Name;
            if (ConfigFirstRunUpdates.I.DoneUpdates.Contains(name))
                return;

            LogSessions.Main.LogMessage("First run update " + name);
            update.Execute();
            ConfigFirstRunUpdates.I.DoneUpdates.Add(name);
            ConfigFirstRunUpdates.I.Save();
        }
    }
}
