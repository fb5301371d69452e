namespace ZenreVex.Common
{
    /// <summary>
    /// A change to the user's files that a new version makes once, on its first run.
    /// </summary>
    public abstract class FirstRunUpdate
    {
        public abstract void Execute();
    }
}
