using Xunit;

namespace Tests
{
    public class RchTests
    {
        [Fact]
        public void SendsALanBatchAndReturnsTheLastReply()
        {
            Assert.Equal("=T1", new rch.Multidrivers().Invia("IGLOBE", "LAN", "9100", "127.0.0.1", "=R1/$100\n=R2/$250\n=T1"));
        }

        [Theory]
        [InlineData("IGLOBE", "LAN", "127.0.0.1", "=R1/$100\nX", "ERRORE")]      // last line not a command
        [InlineData("IGLOBE", "LAN", "127.0.0.1", "X\n=T1", "ERRORE")]           // an earlier error stands
        [InlineData("IGLOBE", "LAN", "", "=T1", "ERRORE")]                       // no IP: the open fails
        [InlineData("IGLOBE", "LAN", "127.0.0.1", "=T1\n\n", "ERRORE")]          // empty last reply
        [InlineData("UNKNOWN", "SERIAL", "127.0.0.1", "=T1", "=T1")]             // unknown model still sends
        public void InviaRules(string model, string connection, string ip, string commands, string expected)
        {
            Assert.Equal(expected, new rch.Multidrivers().Invia(model, connection, "9100", ip, commands));
        }
    }
}
