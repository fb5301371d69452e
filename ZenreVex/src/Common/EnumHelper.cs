/*
 * Lists an enum's values and the single-bit flags set in a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    public static class EnumHelper
    {
        public static IEnumerable<T> GetValues<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        // The single-bit values of a [Flags] enum that are set in value.
        public static IEnumerable<T> GetFlags<T>(T value) where T : struct, Enum
        {
            return GetValues<T>().Where(flag =>
            {
                long bits = Convert.ToInt64(flag);
                // bits & (bits - 1) is zero only when one bit is set: 4 & 3 is 0, but 6 & 5 is 4.
                // So combined members and zero drop out.
                return bits != 0 && (bits & (bits - 1)) == 0 && value.HasFlag(flag);
            });
        }
    }
}
