/*
 * Tests that NetProxy.IsEmpty returns true when neither address nor port is set, whatever
 * credentials it holds.
 */
using Xunit;
using YouTubeUploaderBridge;

namespace Tests
{
    public class YouTubeUploaderBridgeTests
    {
        [Fact]
        public void NetProxyIsEmptyOnlyWithoutAddressAndPort()
        {
            Assert.True(new NetProxy().IsEmpty());
            // A user name and password alone still leave the proxy empty.
            Assert.True(new NetProxy { UserName = "user", UserPassword = "pw" }.IsEmpty());
            Assert.False(new NetProxy { Address = "127.0.0.1" }.IsEmpty());
            Assert.False(new NetProxy { Port = 8080 }.IsEmpty());
        }
    }
}
