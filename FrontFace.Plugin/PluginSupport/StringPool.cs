/*
 * Holds a decoded byte table and reads strings from it by offset. The table is loaded once from a
 * manifest resource whose name is stored Base64-encoded. Each string is a length prefix followed
 * by UTF-16 bytes, and every result is interned.
 */
using System;
using System.Text;

namespace PluginSupport
{
	internal class StringPool
	{
		internal static readonly byte[] stringData;

		static StringPool()
		{
			if (stringData == null)
			{
				string resourceName = "RnJvbnRGYWNlLlBsdWdpbkZyb250RmFjZS5QbHVnaW4=";
				byte[] buffer = Convert.FromBase64String(resourceName);
				resourceName = Encoding.UTF8.GetString(buffer, 0, buffer.Length);

				var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
				stringData = ResourceDecoder.DecodeResource(0, stream);
			}
		}

		internal static string ReadString(int offset)
		{
			int length = 0;

			// The prefix width follows its top bits. A clear top bit means one byte, 10 means two
			// bytes with 14 length bits, and 11 means four bytes with 30. The length counts bytes.
			// Example: 0x81 0x04 gives 260 bytes, which is 130 characters.
			if ((stringData[offset] & 128) == 0)
			{
				length = stringData[offset];
				offset++;
			}
			else if ((stringData[offset] & 64) == 0)
			{
				length = (stringData[offset] & ~128) << 8;
				length |= stringData[offset + 1];
				offset += 2;
			}
			else
			{
				length = (stringData[offset] & ~192) << 24;
				length |= stringData[offset + 1] << 16;
				length |= stringData[offset + 2] << 8;
				length |= stringData[offset + 3];
				offset += 4;
			}

			if (length < 1)
				return string.Empty;

			string s = Encoding.Unicode.GetString(stringData, offset, length);
			return string.Intern(s);
		}
	}
}
