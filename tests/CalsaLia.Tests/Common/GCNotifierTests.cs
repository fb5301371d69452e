using System;
using System.IO;
using Common;
using Gurock.SmartInspect;
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests.Common
{
    public class GCNotifierTests
    {
        private static int Count(string text) => text.Split(new[] { "GC collections: gen0=" }, StringSplitOptions.None).Length - 1;

        [Fact]
        public void EveryNthCollectionIsLoggedUntilDisposed()
        {
            var file = Path.GetTempFileName();
            var si = SiAuto.Si;
            var wasEnabled = si.Enabled;
            var connections = si.Connections;
            try
            {
                si.Connections = $"file(filename=\"{file}\")";
                si.Enabled = true;

                var notifier = new GCNotifier(new GCLogger(), 2);
                for (int i = 0; i < 6; i++)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                notifier.Dispose();
                var logged = Count(File.ReadAllText(file));

                Assert.True(logged >= 2);
                for (int i = 0; i < 4; i++)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                Assert.Equal(logged, Count(File.ReadAllText(file)));
            }
            finally
            {
                si.Enabled = wasEnabled;
                si.Connections = connections;
                File.Delete(file);
            }
        }
    }
}
