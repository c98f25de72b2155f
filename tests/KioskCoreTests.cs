/*
 * Checks that RsaKeyBlobReader turns a CryptoAPI key blob into RSA parameters and a working
 * provider. Each test makes a fresh 1024-bit key and compares the reader's output with the key's
 * own ExportParameters, for a private blob, a public key behind a header, and a blob with a broken
 * magic.
 */
extern alias core;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using core::Kiosk.Shell;
using Xunit;

public class KioskCoreTests
{
    /// <summary>
    /// Strips leading zero bytes, so an exponent padded to a wider field still equals the key's own
    /// shorter form.
    /// </summary>
    static byte[] TrimZeros(byte[] value) => value.SkipWhile(b => b == 0).ToArray();

    [Fact]
    public void PrivateBlobGivesTheKeysParametersAndASigningProvider()
    {
        var key = new RSACryptoServiceProvider(1024);
        var expected = key.ExportParameters(true);

        var parameters = RsaKeyBlobReader.ParseRsaParameters(key.ExportCspBlob(true));
        Assert.Equal(expected.Modulus, parameters.Modulus);
        Assert.Equal(TrimZeros(expected.Exponent), TrimZeros(parameters.Exponent));
        Assert.Equal(expected.P, parameters.P);
        Assert.Equal(expected.Q, parameters.Q);
        Assert.Equal(expected.DP, parameters.DP);
        Assert.Equal(expected.DQ, parameters.DQ);
        Assert.Equal(expected.InverseQ, parameters.InverseQ);
        Assert.Equal(expected.D, parameters.D);

        var data = Encoding.UTF8.GetBytes("kiosk");
        // Signing with the reader's provider and verifying with the source key shows that the
        // provider holds the matching private key.
        var signature = RsaKeyBlobReader.CreateCryptoProvider(key.ExportCspBlob(true)).SignData(data, new SHA1CryptoServiceProvider());
        Assert.True(key.VerifyData(data, new SHA1CryptoServiceProvider(), signature));
    }

    [Fact]
    public void PublicKeyOf160BytesGivesExponentAndModulusOnly()
    {
        var key = new RSACryptoServiceProvider(1024);
        // A strong-name public key: a 12-byte header before the public key blob.
        var blob = new byte[12].Concat(key.ExportCspBlob(false)).ToArray();
        // The 12 header bytes, the 8-byte blob header, 12 bytes of public key fields and a
        // 128-byte modulus add up to 160.
        Assert.Equal(160, blob.Length);

        var parameters = RsaKeyBlobReader.ParseRsaParameters(blob);
        Assert.Equal(key.ExportParameters(false).Modulus, parameters.Modulus);
        Assert.Equal(TrimZeros(key.ExportParameters(false).Exponent), TrimZeros(parameters.Exponent));
        Assert.Null(parameters.D);
        Assert.Null(parameters.P);
    }

    [Fact]
    public void WrongMagicGivesEmptyParameters()
    {
        var blob = new RSACryptoServiceProvider(1024).ExportCspBlob(true);
        // Byte 8 is the first byte of the magic that follows the 8-byte blob header, so the reader
        // gives null fields.
        blob[8] = (byte)'X';

        var parameters = RsaKeyBlobReader.ParseRsaParameters(blob);
        Assert.Null(parameters.Modulus);
        Assert.Null(parameters.D);
    }
}
