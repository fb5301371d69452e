namespace Common.ObjectCopier
{
    // Deep copier of the entities the factories clone.
    public interface IObjectCopier
    {
        T Copy<T>(T source);
    }
}
