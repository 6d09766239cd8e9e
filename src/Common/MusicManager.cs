namespace FendaTo.Common
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Audio;

    /// <summary>
    /// Plays one looping music track at a time on its AudioSource. It lives on a child of the
    /// global object; the static calls use the first one found, or make one. Fades and delays run
    /// in real time, so they go on while the game is paused.
    /// </summary>
    public class MusicManager : MonoBehaviour
    {
        #region Fields

        private static MusicManager instance;

        private AudioSource source;
        private Coroutine fade;
        private float level = 1f, share = 1f;

        #endregion

        #region Properties

        private static MusicManager Instance
        {
            get
            {
                if (!instance) instance = FindObjectOfType<MusicManager>();
                if (!instance)
                {
                    instance = new GameObject("_MusicManager").AddComponent<MusicManager>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        private AudioSource Source
        {
            get
            {
                if (!source) source = GetComponent<AudioSource>();
                if (!source) source = gameObject.AddComponent<AudioSource>();
                return source;
            }
        }

        #endregion

        #region Methods

        public static void Play(AudioClip clip, float delay = 0f, float fadeTime = 0f, float volume = 1f, AudioMixerGroup group = null)
        {
            Instance.PlayMusic(clip, delay, fadeTime, volume, group);
        }

        public static void Stop(float delay = 0f, float fadeTime = 0f)
        {
            Instance.StopMusic(delay, fadeTime);
        }

        /// <summary>
        /// Replaces the current track after delay, fading in from silence over fadeTime. Any
        /// pending play or stop is dropped; a null clip just stops the music. A null group keeps
        /// the source's current output.
        /// </summary>
        public void PlayMusic(AudioClip clip, float delay = 0f, float fadeTime = 0f, float volume = 1f, AudioMixerGroup group = null)
        {
            StopAllCoroutines();
            fade = null;
            StartCoroutine(PlayMusicCoroutine(clip, delay, fadeTime, volume, group));
        }

        /// <summary>
        /// Fades the music out over fadeTime after delay, then stops it. A later PlayMusic cancels
        /// a stop that has not finished.
        /// </summary>
        public void StopMusic(float delay = 0f, float fadeTime = 0f)
        {
            StartCoroutine(StopMusicCoroutine(delay, fadeTime));
        }

        private IEnumerator PlayMusicCoroutine(AudioClip clip, float delay, float fadeTime, float volume, AudioMixerGroup group)
        {
            if (delay > 0f) yield return new WaitForSecondsRealtime(delay);

            Source.Stop();
            if (!clip) yield break;

            Source.clip = clip;
            Source.loop = true;
            if (group) Source.outputAudioMixerGroup = group;
            SetVolume(fadeTime > 0f ? 0f : volume);
            Source.Play();

            if (fadeTime > 0f) fade = StartCoroutine(FadeCoroutine(volume, fadeTime));
        }

        private IEnumerator StopMusicCoroutine(float delay, float fadeTime)
        {
            if (delay > 0f) yield return new WaitForSecondsRealtime(delay);

            // A fade-in still running would fight the fade-out.
            if (fade != null) StopCoroutine(fade);
            fade = null;
            yield return FadeCoroutine(0f, fadeTime);
            Source.Stop();
            // Silent, the source stands at its level again, so a change to any level is seen.
            SetVolume(1f);
        }

        private IEnumerator FadeCoroutine(float target, float duration)
        {
            float start = share;
            for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
            {
                SetVolume(Mathf.Lerp(start, target, t / duration));
                yield return null;
            }
            SetVolume(target);
        }

        /// <summary>
        /// Sets the source to a share of its level: the volume it was last given from outside, such
        /// as by its audio settings, which music volumes and fades scale rather than undo.
        /// </summary>
        private void SetVolume(float value)
        {
            if (Source.volume != share * level) level = Source.volume;
            share = value;
            Source.volume = share * level;
        }

        #endregion
    }
}
