// Plain stand-in for the SSAA (super-sampled screenshot) asset: no renderer is rebuilt, so a
// "screenshot" is a blank (black) PNG of Screen.width x Screen.height written to the path.
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

namespace SSAA
{
	public static class internal_SSAA
	{
		public static void SaveSuperSampledToPNG(string path)
		{
			int width = Mathf.Max(1, Screen.width), height = Mathf.Max(1, Screen.height);
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 3]; // filter byte 0, then RGB zeros
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			var header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8; // bit depth; colour type 2 (RGB), no interlace
			header[9] = 2;
			using (var file = File.Create(path))
			{
				file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				WriteChunk(file, "IHDR", header);
				WriteChunk(file, "IDAT", pixels.ToArray());
				WriteChunk(file, "IEND", new byte[0]);
			}
		}

		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			var body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			var number = new byte[4];
			WriteInt(number, 0, data.Length);
			stream.Write(number, 0, 4);
			stream.Write(body, 0, body.Length);
			WriteInt(number, 0, (int)Crc32(body));
			stream.Write(number, 0, 4);
		}

		private static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			return ~crc;
		}
	}
}
