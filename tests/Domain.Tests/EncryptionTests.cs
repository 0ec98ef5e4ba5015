using Domain.Encryption;
using Xunit;

namespace Domain.Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void AESEncryptsAndDecryptsWithTheSalt()
        {
            string encrypted = AESCrypto.Encrypt("licence key 123", "salt-of-client");

            Assert.NotEqual("licence key 123", encrypted);
            Assert.Equal("licence key 123", AESCrypto.Decrypt(encrypted, "salt-of-client"));
        }

        [Fact]
        public void CaesarShiftsAndShiftsBack()
        {
            string shifted = "Hello, World".Caesar(3);

            Assert.Equal("Khoor/#Zruog", shifted);
            Assert.Equal("Hello, World", shifted.Caesar(-3));
        }

        [Fact]
        public void DataProtectionProtectsForTheUserAndRefusesEmptyOrBrokenInput()
        {
            string cipher = DataProtection.Encrypt("proxy password");

            Assert.NotEqual("proxy password", cipher);
            Assert.Equal("proxy password", DataProtection.Decrypt(cipher));
            Assert.Null(DataProtection.Encrypt(""));
            Assert.Null(DataProtection.Decrypt(null));
            Assert.Null(DataProtection.Decrypt("not base64!"));
            Assert.Null(DataProtection.Decrypt("AAECAwQFBgcICQ=="));
        }
    }
}
