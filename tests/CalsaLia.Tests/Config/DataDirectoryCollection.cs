using Xunit;

namespace CalsaLia.Tests.Config
{
    // Tests that move the data folder or change the shared settings (I) run alone, after the
    // others.
    [CollectionDefinition("DataDirectory", DisableParallelization = true)]
    public class DataDirectoryCollection
    {
    }
}
