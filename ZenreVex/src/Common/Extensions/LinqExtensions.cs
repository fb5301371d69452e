using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common.Extensions
{
    public static class LinqExtensions
    {
        /// <summary>
        /// The match is case-sensitive, so names ending in ".TXT" or ".XML" are excluded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<string> WithHandHistoryFilesExtensions(this IEnumerable<string> files) =>
            files.Where(x => x.EndsWith(".txt") || x.EndsWith(".xml"));
    }
}
