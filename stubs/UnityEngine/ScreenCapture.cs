// Stand-in for UnityEngine.ScreenCapture: CaptureScreenshot writes a blank (black) PNG image of the screen's size to
// the file, as nothing is drawn. A small PNG encoder (one zlib-compressed IDAT chunk of RGB rows) makes the file.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public static class ScreenCapture
	{
		static uint[] s_CrcTable;

		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(filename, EncodeBlankPng(Screen.width, Screen.height));
		}

		static byte[] EncodeBlankPng(int width, int height)
		{
			using (var png = new MemoryStream())
			{
				png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

				var header = new byte[13];
				WriteInt(header, 0, width);
				WriteInt(header, 4, height);
				header[8] = 8;	// bits per channel
				header[9] = 2;	// RGB
				WriteChunk(png, "IHDR", header);

				// Each row is a filter byte (0) and width black pixels.
				var row = new byte[1 + width * 3];
				using (var data = new MemoryStream())
				{
					using (var zlib = new ZLibStream(data, CompressionLevel.Fastest, true))
						for (int y = 0; y < height; y++)
							zlib.Write(row, 0, row.Length);
					WriteChunk(png, "IDAT", data.ToArray());
				}

				WriteChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		static void WriteChunk(Stream png, string type, byte[] data)
		{
			var length = new byte[4];
			WriteInt(length, 0, data.Length);
			png.Write(length, 0, 4);
			byte[] typeBytes = Encoding.ASCII.GetBytes(type);
			png.Write(typeBytes, 0, 4);
			png.Write(data, 0, data.Length);
			uint crc = Crc(Crc(0xFFFFFFFF, typeBytes), data) ^ 0xFFFFFFFF;
			var crcBytes = new byte[4];
			WriteInt(crcBytes, 0, (int)crc);
			png.Write(crcBytes, 0, 4);
		}

		static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static uint Crc(uint crc, byte[] data)
		{
			if (s_CrcTable == null)
			{
				s_CrcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					s_CrcTable[n] = c;
				}
			}
			foreach (byte b in data)
				crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}
}
