namespace ZenreVex.Database
{
    public interface IConnectionProvider
    {
        /// <summary>
        /// Connection string of the program's own database.
        /// </summary>
        string ConnectionString { get; }
    }
}
