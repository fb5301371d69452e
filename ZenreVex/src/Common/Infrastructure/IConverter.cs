/*
 * Turns a value of one type into a value of another.
 */
namespace ZenreVex.Common.Infrastructure
{
    public interface IConverter<TIn, TOut>
    {
        TOut Convert(TIn value);
    }
}
