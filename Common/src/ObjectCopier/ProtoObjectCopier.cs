/*
 * Implements IObjectCopier by passing each copy on to CloneByProto.
 */
namespace Common.ObjectCopier
{
    public class ProtoObjectCopier : IObjectCopier
    {
        public T Copy<T>(T source)
        {
            return source.CloneByProto();
        }
    }
}
