/*
 * Lets an object hand out its children as untyped objects.
 */
using System.Collections.Generic;

namespace ZenreVex.Common
{
    public interface IParent
    {
        IEnumerable<object> GetChildren();
    }
}
