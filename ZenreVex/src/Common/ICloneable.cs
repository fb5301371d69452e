/*
 * Lets a type return a copy of itself, typed as T.
 */
namespace ZenreVex.Common
{
    public interface ICloneable<T>
    {
        T Clone();
    }
}
