// Plain stand-in for the Unity engine's text assets and WWW loader (file:// URLs only, read at once).
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private string content = string.Empty;

		public TextAsset() { }
		public TextAsset(string text) { content = text; }

		public string text { get { return content; } }
	}

	/// <summary>Reads the file synchronously; a coroutine yielding it goes on at once.</summary>
	public class WWW : CustomYieldInstruction
	{
		private readonly string path;
		private readonly byte[] data;

		public WWW(string url)
		{
			path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
			try { data = File.ReadAllBytes(path); } catch (Exception) { data = null; }
		}

		public override bool keepWaiting { get { return false; } }

		/// <summary>A new texture of the image's size; an 8x8 placeholder when the data is no PNG/JPEG.</summary>
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				return data != null && t.LoadImage(data) ? t : new Texture2D(8, 8);
			}
		}

		/// <summary>A clip from a PCM WAV file (8/16-bit samples are decoded); other data gives an empty clip.</summary>
		public AudioClip audioClip
		{
			get
			{
				string name = Path.GetFileNameWithoutExtension(path);
				int channels = 1, rate = 44100, bits = 16, at = 12;
				if (data == null || data.Length < 12 || BitConverter.ToUInt32(data, 0) != 0x46464952 || BitConverter.ToUInt32(data, 8) != 0x45564157)
					return AudioClip.Create(name, 0, channels, rate, false);
				while (at + 8 <= data.Length)
				{
					uint id = BitConverter.ToUInt32(data, at);
					int size = Math.Min(BitConverter.ToInt32(data, at + 4), data.Length - at - 8);
					if (id == 0x20746D66 && size >= 16) // "fmt "
					{
						channels = BitConverter.ToUInt16(data, at + 10);
						rate = BitConverter.ToInt32(data, at + 12);
						bits = BitConverter.ToUInt16(data, at + 22);
					}
					else if (id == 0x61746164) // "data"
					{
						int width = Math.Max(1, bits / 8), frames = size / (width * Math.Max(1, channels));
						var samples = new float[frames * channels];
						for (int i = 0; i < samples.Length && (bits == 16 || bits == 8); i++)
							samples[i] = bits == 16 ? BitConverter.ToInt16(data, at + 8 + i * 2) / 32768f : (data[at + 8 + i] - 128) / 128f;
						var clip = AudioClip.Create(name, frames, channels, rate, false);
						clip.SetData(samples, 0);
						return clip;
					}
					at += 8 + size + (size & 1);
				}
				return AudioClip.Create(name, 0, channels, rate, false);
			}
		}
	}
}
