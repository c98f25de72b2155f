/*
 * Turns a manifest resource stream into plain bytes. A header byte, once complemented, carries
 * flags for DES decryption and Deflate decompression. Decryption writes into the shared stream m1.
 * Decompression reads m1, or the original stream, and writes into m2. The final array comes from
 * whichever memory stream was filled last, and with neither flag the rest of the original stream
 * is returned. One lock serializes every call because m1 and m2 are static and reused.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Runtime.Versioning;

namespace PluginSupport
{
    internal class ResourceDecoder
    {
        /// <summary>
        /// Bit values tested against the complemented first header byte; other bits have no effect.
        /// </summary>
        [Flags]
        private enum ProtectionSettings : ushort
        {
            Encryption = 2,
            Compression = 8
        }

        private static readonly object lockObject;
        private static readonly int initialDecryptCapacity;
        private static readonly int initialInflateCapacity;
        private static readonly MemoryStream m1;
        private static readonly MemoryStream m2;

        static ResourceDecoder()
        {
            m1 = null;
            m2 = null;
            initialDecryptCapacity = Int32.MaxValue;
            initialInflateCapacity = Int32.MinValue;

            m1 = new MemoryStream(0);
            m2 = new MemoryStream(0);

            lockObject = new object();
        }

        /// <summary>
        /// Parses the 16 hex digits after PublicKeyToken= into 8 bytes in written order. Null comes
        /// back when the token is absent, reads null, or parsing throws. Example:
        /// "0123456789abcdef" becomes 01 23 45 67 89 AB CD EF.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string fullName = assembly.FullName;
                int num = fullName.IndexOf("PublicKeyToken=");
                if (num < 0)
                    num = fullName.IndexOf("publickeytoken=");

                if (num >= 0)
                {
                    num += 15; // = "publickeytoken=".Length

                    if (fullName[num] == 'n' || fullName[num] == 'N') //n = null
                        return null;

                    string keyToken = fullName.Substring(num, 16);

                    //Convert token from string to byeArray
                    long l = Int64.Parse(keyToken, System.Globalization.NumberStyles.HexNumber);

                    byte[] token = BitConverter.GetBytes(l);

                    // BitConverter follows machine byte order, so on little-endian machines this
                    // reverse restores the order of the hex text.
                    Array.Reverse(token);

                    return token;
                }
            }
            catch
            { }

            return null;
        }

        internal static byte[] DecodeResource(byte options, Stream stream)
        {
            lock (lockObject)
            {

                Stream readBuffer = stream;

                MemoryStream returnBufferMem = null;

                // Example: a first byte of 0xF5 complements to 0xFF0A, setting bits 2 and 8, so
                // both decryption and decompression run. An empty stream gives -1, which
                // complements to zero, so no flag applies.
                ushort settings = (ushort)stream.ReadByte();
                settings = (ushort)~settings;

                // Read our bytes we don't need (may be used in the futur)
                for (int i = 1; i < 2; i++)
                    stream.ReadByte();

                // After the two header bytes, an encrypted payload begins with an 8-byte IV and
                // then an 8-byte key.
                if ((settings & (ushort)ProtectionSettings.Encryption) != 0)
                {
                    // The encryption provider
                    DESCryptoServiceProvider des = new DESCryptoServiceProvider();

                    //Read bytes that contains the IV KEY
                    byte[] rgbIV = new Byte[8];
                    int hasReadIV = stream.Read(rgbIV, 0, 8);

                    // Set the initialization vector
                    des.IV = rgbIV;

                    // Read the 8-byte key
                    byte[] rgbKey = new byte[8];
                    int hasReadRgbKey = stream.Read(rgbKey, 0, 8);

                    var zeroKey = true;

                    for (int i = 0; i < 8; i++)
                        if (rgbKey[i] != 0)
                        {
                            zeroKey = false;
                            break;
                        }

                    // When the stored key bytes are all zero, the key comes from the executing
                    // assembly's public key token instead.
                    if (zeroKey)
                        rgbKey = GetPublicKeyToken(Assembly.GetExecutingAssembly());

                    // Set the encryption provider key
                    des.Key = rgbKey;

                    if (m1 == null)
                        if (initialDecryptCapacity == Int32.MaxValue)
                            m1.Capacity = (int)stream.Length;
                        else
                            m1.Capacity = initialDecryptCapacity;

                    // Set our memory position to 0
                    m1.Position = 0;

                    // Create the decryptor
                    ICryptoTransform ct = des.CreateDecryptor();

                    //Get all info about crypted bytes
                    int iBlockLen = ct.InputBlockSize;
                    int iOutputLen = ct.OutputBlockSize;

                    // Create output buffer that is the len of the output
                    byte[] output = new byte[ct.OutputBlockSize];

                    // Create the input buffer that is the len of the input (encrypted bytes)
                    byte[] encryptedBytes = new byte[ct.InputBlockSize];

                    // Read all bytes
                    int pos = (int)stream.Position;

                    // Blocks are transformed here while a full 8-byte DES block plus at least one
                    // more byte remains. The final 1 to 8 bytes go to TransformFinalBlock, which
                    // removes padding. Example: with 40 bytes left after the key, four blocks run
                    // in the loop and the last 8 bytes go to the final call.
                    while (pos + iBlockLen < stream.Length)
                    {
                        int bytesRead = stream.Read(encryptedBytes, 0, iBlockLen);

                        int transform = ct.TransformBlock(encryptedBytes, 0, iBlockLen, output, 0);

                        m1.Write(output, 0, transform);

                        pos += iBlockLen;
                    }

                    // Read rest of crypted bytes
                    int bytes = stream.Read(encryptedBytes, 0, (int)(stream.Length - pos));

                    byte[] whole = ct.TransformFinalBlock(encryptedBytes, 0, (int)(stream.Length - pos));

                    //Write rest
                    m1.Write(whole, 0, whole.Length);

                    //Set our return buffer to Mem
                    readBuffer = m1;

                    // Rewinding lets the decompression step read the decrypted bytes from the
                    // start.
                    readBuffer.Position = 0;

                    //We mark that returnBuffer is memory so that we are able to close it later.
                    returnBufferMem = m1;
                }

                // readBuffer is m1 if decryption ran and the original stream otherwise.
                if ((settings & (ushort)ProtectionSettings.Compression) != 0)
                {
                    try
                    {
                        if (m2 == null)
                            if (initialInflateCapacity == Int32.MinValue)
                                m2.Capacity = (int)readBuffer.Length * 2;
                            else
                                m2.Capacity = initialInflateCapacity;

                        m2.Position = 0;

                        DeflateStream memoryDec = new DeflateStream(readBuffer, CompressionMode.Decompress);

                        int outputBufferSize = 1000;
                        byte[] outputBuffer = new byte[outputBufferSize];

                        int readed;

                        do
                        {
                            // The loop continues only while each read fills the whole 1000-byte
                            // buffer.
                            readed = memoryDec.Read(outputBuffer, 0, outputBufferSize);
                            if (readed > 0)
                                m2.Write(outputBuffer, 0, readed);

                        } while (readed >= outputBufferSize);

                        // Reached only if decompression finishes. An exception is swallowed and
                        // leaves m1, or nothing, as the result.
                        returnBufferMem = m2;

                    }
                    catch (Exception) //Probally not DeflateStream
                    {

                    }
                }

                // ToArray copies the full stream content regardless of Position.
                if (returnBufferMem != null)
                    return returnBufferMem.ToArray();

                // Without a memory result, the bytes remaining in the original stream are
                // returned.
                byte[] buf2 = new byte[stream.Length - stream.Position];
                int bytesRead2 = stream.Read(buf2, 0, buf2.Length);

                return buf2;
            }
        }
    }
}
