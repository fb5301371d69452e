/*
 * A contract for objects that expose an untyped Parent reference.
 */
namespace Common
{
    public interface IHasParent
    {
        object Parent { get; }
    }
}
