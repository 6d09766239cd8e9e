// Plain stand-in for the Unity engine's audio: no sound is output; sources keep their play
// position in real time so isPlaying ends when a non-looping clip has run its length.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		private int sampleCount, channelCount, rate;
		private float[] data = new float[0];

		public float length { get { return rate > 0 ? (float)sampleCount / rate : 0f; } }
		public int samples { get { return sampleCount; } }
		public int channels { get { return channelCount; } }
		public int frequency { get { return rate; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, sampleCount = lengthSamples, channelCount = channels, rate = frequency, data = new float[lengthSamples * channels] };
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channelCount;
			if (data == null || start < 0 || start >= this.data.Length) return false;
			System.Array.Copy(data, 0, this.data, start, System.Math.Min(data.Length, this.data.Length - start));
			return true;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public AudioMixerGroup outputAudioMixerGroup;
		private float level = 1f;
		[System.NonSerialized] private bool playing;
		[System.NonSerialized] private float position, oneShotsLeft;

		public float volume { get { return level; } set { level = Mathf.Clamp01(value); } }
		public float time { get { return position; } set { position = value; } }
		public bool isPlaying { get { return playing || oneShotsLeft > 0f; } }

		public void Play()
		{
			if (clip == null || !isActiveAndEnabled) return;
			position = 0f;
			playing = true;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null && isActiveAndEnabled) oneShotsLeft = Mathf.Max(oneShotsLeft, clip.length);
		}

		public void Stop() { playing = false; position = 0f; oneShotsLeft = 0f; }

		private void OnDisable() { Stop(); }

		private void Update()
		{
			float dt = Time.unscaledDeltaTime;
			oneShotsLeft = Mathf.Max(0f, oneShotsLeft - dt);
			if (!playing) return;
			if (clip == null) { Stop(); return; }
			position += dt;
			if (position < clip.length) return;
			if (loop && clip.length > 0f) position %= clip.length;
			else { playing = false; position = 0f; }
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }

	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> values = new Dictionary<string, float>();

		/// <summary>
		/// Any name is stored and true is always returned, whereas Unity returns false when the
		/// name is not an exposed parameter of the mixer.
		/// </summary>
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		/// <summary>
		/// Gives false for any name not yet set here, whereas Unity gives the exposed parameter's
		/// current value even before it is set.
		/// </summary>
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
}
