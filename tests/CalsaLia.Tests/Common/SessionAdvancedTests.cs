using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Gurock.SmartInspect;
using Xunit;

namespace CalsaLia.Tests.Common
{
    public class SessionAdvancedTests
    {
        private static IEnumerable<int> FailAfterOne()
        {
            yield return 1;
            throw new InvalidOperationException("broken source");
        }

        [Fact]
        public void UniqueEntriesAreWrittenOncePerKey()
        {
            var file = Path.GetTempFileName();
            try
            {
                var si = new SmartInspect("Tests") { Connections = $"file(filename=\"{file}\")", Enabled = true };
                var log = new SessionAdvanced(si, "Unique");
                var ex = new InvalidOperationException("boom");

                log.LogExceptionUnique("in A", ex);
                log.LogExceptionUnique("in A", ex);
                log.LogExceptionUnique("in B", ex, "key");
                log.LogExceptionUnique("in C", ex, "key");
                log.LogErrorUnqiue("no descriptor");
                log.LogErrorUnqiue("no descriptor");
                Assert.Equal(new[] { 1 }, FailAfterOne().EnumerateCatch(log).ToArray());

                var text = File.ReadAllText(file);
                Assert.Equal(1, Count(text, "in A"));
                Assert.Equal(1, Count(text, "in B"));
                Assert.Equal(0, Count(text, "in C"));
                Assert.Equal(1, Count(text, "no descriptor"));
                Assert.Equal(1, Count(text, "broken source"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static int Count(string text, string part)
        {
            return (text.Length - text.Replace(part, "").Length) / part.Length;
        }
    }
}
