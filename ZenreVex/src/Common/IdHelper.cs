using System;

namespace ZenreVex.Common
{
    public static class IdHelper
    {
        // A random positive id: entity ids are kept in files and must not meet the ids of other
        // installations' packs. 0 means "none" and is never given.
        public static int GenerateUniqueId()
        {
            int id;
            do
            {
                id = Guid.NewGuid().GetHashCode() & int.MaxValue;
            }
            while (id == 0);
            return id;
        }
    }
}
