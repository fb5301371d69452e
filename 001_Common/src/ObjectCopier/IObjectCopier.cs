namespace Common.ObjectCopier
{
    /// <summary>
    /// Deep copier of the entities the factories clone.
    /// </summary>
    public interface IObjectCopier
    {
        T Copy<T>(T source);
    }
}
