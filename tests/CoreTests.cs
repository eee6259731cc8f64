using System.Security.Cryptography;
using Lorrorio.Core.Utility.Encryption;
using Xunit;

namespace Lorrorio.Tests
{
    public class CoreTests
    {
        [Fact]
        public void Encryption_RoundTripsAndRefusesAWrongPassword()
        {
            var secret = Encrypt.RijndaelBase64("Timesheet 42", "right");
            Assert.NotEqual("Timesheet 42", secret);
            Assert.Equal("Timesheet 42", Decrypt.RijndaelBase64(secret, "right"));
            Assert.ThrowsAny<CryptographicException>(() => Decrypt.RijndaelBase64(secret, "wrong"));
        }
    }
}
