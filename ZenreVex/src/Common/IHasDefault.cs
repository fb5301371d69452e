/*
 * Lets a type produce a default instance of T.
 */
namespace ZenreVex.Common
{
    public interface IHasDefault<T>
    {
        T Default();
    }
}
