namespace ZenreVex.Config
{
    /// <summary>
    /// Languages of the user interface.
    /// </summary>
    public enum Languages
    {
        en,
        ru
    }
}
