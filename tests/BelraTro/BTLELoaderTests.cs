using BelraTro;
using Xunit;

namespace Tests.BelraTro
{
    public class BTLELoaderTests
    {
        [Fact]
        public void TheEmbeddedStackLoadsAndReportsNoAdapter()
        {
            IBTLEManager manager = BTLELoader.create();
            Assert.False(manager.isAvailable());
        }
    }
}
