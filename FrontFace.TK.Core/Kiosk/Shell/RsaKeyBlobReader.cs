/*
 * Turns a fixed-size 1024-bit RSA key blob into RSAParameters and builds an
 * RSACryptoServiceProvider from it. ParseRsaParameters decides between public and private layout
 * from the blob length alone, checks four magic bytes at the offset for that layout, and then
 * copies each field by fixed offset. Each field is reversed because the blob stores numbers
 * little-endian, while RSAParameters expects big-endian. CreateCryptoProvider is the only caller
 * that turns the result into a usable key object.
 */
using System;
using System.Security.Cryptography;

namespace Kiosk.Shell
{
    internal sealed class RsaKeyBlobReader
    {
        private const int PrivateKeyMagicOffset = 8; private const int PublicKeyMagicOffset = 20; private const int MagicLength = 4;
        public RsaKeyBlobReader() { }
        public static RSAParameters ParseRsaParameters(byte[] keyBlob)
        {
            RSAParameters parameters = default(RSAParameters);
            // A null or empty blob throws, but other short blobs are not rejected here.
            if (keyBlob == null || keyBlob.Length < 1) { throw new ArgumentNullException(PluginSupport.StringPool.ReadString(928)); }
            // A magic mismatch does not throw; it returns default RSAParameters with every field
            // null.
            bool isPublicKey = IsPublicKeyBlob(keyBlob); if (isPublicKey) { if (!HasPublicKeyMagic(keyBlob)) { return parameters; } }
            if (!isPublicKey) { if (!HasPrivateKeyMagic(keyBlob)) { return parameters; } }
            // Offsets chain from the magic. In a public blob, the magic is at 20, the bit length
            // at 24, the exponent at 28 to 31 and the modulus at 32 to 159, which ends exactly at
            // the 160-byte length. In a private blob, the magic is at 8, the exponent at 16 and
            // the modulus at 20 to 147.
            int magicOffset = isPublicKey ? PublicKeyMagicOffset : PrivateKeyMagicOffset; int bitLengthOffset = magicOffset + MagicLength; int bitLengthSize = 4; int exponentOffset = bitLengthOffset + bitLengthSize; int exponentSize = 4;
            int modulusOffset = exponentOffset + exponentSize; int modulusSize = 128; int primePOffset = modulusOffset + modulusSize; int primePSize = 64; int primeQOffset = primePOffset + primePSize; int primeQSize = 64;
            // Continuing the private layout, P is at 148, Q at 212, DP at 276, DQ at 340, InverseQ
            // at 404 and D at 468 to 595, so a complete private blob is 596 bytes.
            int exponentPOffset = primeQOffset + primeQSize; int exponentPSize = 64; int exponentQOffset = exponentPOffset + exponentPSize; int exponentQSize = 64; int coefficientOffset = exponentQOffset + exponentQSize; int coefficientSize = 64;
            int privateExponentOffset = coefficientOffset + coefficientSize; int privateExponentSize = 128;
            parameters.Exponent = CopyBytes(keyBlob, exponentOffset, exponentSize); Array.Reverse(parameters.Exponent);
            parameters.Modulus = CopyBytes(keyBlob, modulusOffset, modulusSize); Array.Reverse(parameters.Modulus);
            // A public blob carries only the exponent and the modulus, so the private fields are
            // left null.
            if (isPublicKey) { return parameters; }
            parameters.P = CopyBytes(keyBlob, primePOffset, primePSize); Array.Reverse(parameters.P);
            parameters.Q = CopyBytes(keyBlob, primeQOffset, primeQSize); Array.Reverse(parameters.Q);
            parameters.DP = CopyBytes(keyBlob, exponentPOffset, exponentPSize); Array.Reverse(parameters.DP);
            parameters.DQ = CopyBytes(keyBlob, exponentQOffset, exponentQSize); Array.Reverse(parameters.DQ);
            parameters.InverseQ = CopyBytes(keyBlob, coefficientOffset, coefficientSize); Array.Reverse(parameters.InverseQ);
            parameters.D = CopyBytes(keyBlob, privateExponentOffset, privateExponentSize); Array.Reverse(parameters.D); return parameters;
        }
        public static RSACryptoServiceProvider CreateCryptoProvider(byte[] keyBlob)
        {
            if (keyBlob == null) { throw new ArgumentNullException(PluginSupport.StringPool.ReadString(945)); }
            // Every call returns a new provider, and the caller owns it and must dispose it.
            RSAParameters parameters = ParseRsaParameters(keyBlob); RSACryptoServiceProvider provider = new RSACryptoServiceProvider(); provider.ImportParameters(parameters); return provider;
        }
        private static byte[] CopyBytes(byte[] source, int offset, int count)
        {
            // Returns null instead of throwing when the requested range runs past the end of the
            // source.
            if (source == null || source.Length < offset + count) { return null; }
            byte[] result = new byte[count]; Buffer.BlockCopy(source, offset, result, 0, count); return result;
        }
        private static bool IsPublicKeyBlob(byte[] keyBlob)
        {
            // Only an exact length of 160 counts as public, and any other length is parsed as a
            // private blob.
            if (keyBlob == null) { return false; } return keyBlob.Length == 0xA0;
        }
        private static bool HasPublicKeyMagic(byte[] keyBlob)
        {
            byte[] magic = new byte[] { 0x52, 0x53, 0x41, 0x31 }; return MagicMatches(keyBlob, magic, PublicKeyMagicOffset);
        }
        private static bool HasPrivateKeyMagic(byte[] keyBlob)
        {
            byte[] magic = new byte[] { 0x52, 0x53, 0x41, 0x32 }; return MagicMatches(keyBlob, magic, PrivateKeyMagicOffset);
        }
        /// <summary>
        /// Compares byte by byte, and a blob too short to hold the magic at the given offset fails
        /// the match.
        /// </summary>
        private static bool MagicMatches(byte[] keyBlob, byte[] magic, int offset)
        {
            byte[] actual = CopyBytes(keyBlob, offset, MagicLength);
            if (actual == null) { return false; }
            for (int index = 0; index < MagicLength; index++)
            {
                if (magic[index] != actual[index]) { return false; }
            }
            return true;
        }
    }
}
