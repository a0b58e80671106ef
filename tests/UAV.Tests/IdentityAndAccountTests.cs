using Xunit;

namespace UAV.Tests
{
    public class IdentityAndAccountTests
    {
        [Fact]
        public void ConfigFileCipherRoundTripsWithAnEightCharacterKey()
        {
            var cipher = UAV.MD5.MD5.EncryptStringToString("ARMING_REQUIRE,1", "abcd1234");
            Assert.NotEqual("ARMING_REQUIRE,1", cipher);
            Assert.Equal("ARMING_REQUIRE,1", UAV.MD5.MD5.DecryptString(cipher, "abcd1234"));
            var bytes = UAV.MD5.MD5.EncryptStringToByteArray("Q_ENABLE,0", "abcd1234");
            Assert.Equal("Q_ENABLE,0", UAV.MD5.MD5.DecryptStringToString(bytes, "abcd1234"));
        }
    }
}
