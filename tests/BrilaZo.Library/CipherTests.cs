using System.Security.Cryptography;
using Xunit;

public class CipherTests
{
    [Fact]
    public void RijndaelStringCipherRoundTrips()
    {
        using (var cipher = new RijndaelStringCipher("password", "salt-value", "0123456789abcdef"))
        {
            string secret = cipher.EncryptText("Hello, world");
            Assert.NotEqual("Hello, world", secret);
            Assert.Equal("Hello, world", cipher.DecryptText(secret));
        }
    }

    [Fact]
    public void PrivateKeyBlobReaderReadsExportedKey()
    {
        using (var rsa = new RSACryptoServiceProvider(512))
        {
            RSAParameters expected = rsa.ExportParameters(true);
            RSAParameters actual = new PrivateKeyBlobReader(rsa.ExportCspBlob(true)).ToRsaParameters();
            Assert.Equal(expected.Modulus, actual.Modulus);
            Assert.Equal(expected.D, actual.D);
            Assert.Equal(expected.P, actual.P);
            Assert.Equal(expected.InverseQ, actual.InverseQ);
            using (var copy = new RSACryptoServiceProvider())
            {
                copy.ImportParameters(actual);
                byte[] secret = rsa.Encrypt(new byte[] { 1, 2, 3 }, false);
                Assert.Equal(new byte[] { 1, 2, 3 }, copy.Decrypt(secret, false));
            }
        }
    }
}
