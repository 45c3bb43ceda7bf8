using Xunit;

namespace WelriRia.Clients.Tests
{
    /// <summary>Tests that start the app, bind UDP 6414 or use the shared device sockets run one at a time.</summary>
    [CollectionDefinition("Serial", DisableParallelization = true)]
    public class SerialCollection
    {
    }
}
