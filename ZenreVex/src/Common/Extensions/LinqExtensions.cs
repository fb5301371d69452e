/*
 * Lazily keeps paths ending in ".txt" or ".xml"; the match is case-sensitive, so ".TXT" is
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common.Extensions
{
    public static class LinqExtensions
    {
        public static IEnumerable<string> WithHandHistoryFilesExtensions(this IEnumerable<string> files) =>
            files.Where(x => x.EndsWith(".txt") || x.EndsWith(".xml"));
    }
}
