/*
 * Checks that AESHelper round-trips a connection string holding a non-ASCII character, both with
 * its built-in key and with a key and vector given by the caller, and that the two keys give
 * different ciphertexts.
 */
using AZCopyStorage.ConfigBlob.Common;
using Xunit;

namespace AZCopyStorage.Tests
{
    public class AESHelperTests
    {
        [Fact]
        public void EncryptDecrypt_ConLlavePorDefectoYPersonalizada()
        {
            string porDefecto = AESHelper.Encrypt("Server=127.0.0.1;Password=ñ");
            Assert.Equal("Server=127.0.0.1;Password=ñ", AESHelper.Decrypt(porDefecto));

            string propia = AESHelper.Encrypt("Server=127.0.0.1;Password=ñ", "mi llave", "mi vector");
            Assert.NotEqual(porDefecto, propia);
            Assert.Equal("Server=127.0.0.1;Password=ñ", AESHelper.Decrypt(propia, "mi llave", "mi vector"));
        }
    }
}
