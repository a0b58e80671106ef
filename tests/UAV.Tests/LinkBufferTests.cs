using UAV.Comms;
using Xunit;

namespace UAV.Tests
{
    public class LinkBufferTests
    {
        [Fact]
        public void WrappedWritesReadBackInOrder()
        {
            var b = new LoopBuffer(8);
            b.Write(new byte[] { 1, 2, 3, 4, 5, 6 }, 0, 6);
            var r = new byte[4];
            Assert.Equal(4, b.Read(r, 0, 4));
            b.Write(new byte[] { 7, 8, 9, 10 }, 0, 4);
            Assert.Equal(6, b.Used);
            var all = new byte[6];
            Assert.Equal(6, b.Read(all, 0, 6));
            Assert.Equal(new byte[] { 5, 6, 7, 8, 9, 10 }, all);
        }
    }
}
