/*
 * Drives an AudioSource's volume from two audio settings on a 0 to 100 scale, one for the chosen
 * channel and one for master. When normalize is on, the result is also scaled by the volume the
 * source had at Awake. The volume is worked out once in Awake and again on each
 * GameSettings.OnAudioUpdate, which is subscribed in Start and removed in OnDestroy. Subclasses
 * override Awake and UpdateVolume to drive a different component.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class RespectAudioSettings : MonoBehaviour
    {
        public SettingsUtility.SettingsId id;
        public bool normalize = true;

        private AudioSource cachedAudio;
        /// <summary>
        /// Looks up the component lazily and caches it. Unity's object-to-bool check also treats a
        /// destroyed component as missing.
        /// </summary>
        protected AudioSource Audio { get { return cachedAudio ? cachedAudio : (cachedAudio = GetComponent<AudioSource>()); } }
        protected float cachedNormalizedVolume = 1f;

        /// <summary>
        /// Negative means not yet computed. The getter fills it once from cachedNormalizedVolume,
        /// or with 1 when normalize is off.
        /// </summary>
        protected float normalizedVolume = -1f;
        protected float NormalizedVolume
        {
            get
            {
                if (normalizedVolume < 0f)
                {
                    if (normalize)
                    {
                        normalizedVolume = cachedNormalizedVolume;
                    }
                    else
                    {
                        normalizedVolume = 1f;
                    }
                }

                return normalizedVolume;
            }
        }

        protected virtual void UpdateVolume()
        {
            float localVolume = Mathf.Clamp(GameSettings.GetFloat(id, 100f, SettingsUtility.SettingsType.Audio), 0f, 100f);
            // For example, a channel setting of 50 and master of 80 give 0.5, then Lerp(0, 80,
            // 0.5) = 40, then 0.4. With an original volume of 0.5 and normalize on, Lerp(0, 0.5,
            // 0.4) = 0.2. This local hides the normalizedVolume field.
            float normalizedVolume = localVolume / 100f;

            float masterVolume =
                Mathf.Clamp(
                    GameSettings.GetFloat(
                        SettingsUtility.SettingsId.AudioVolumeMaster, 100f, SettingsUtility.SettingsType.Audio), 0f,
                    100f);

            localVolume = Mathf.Lerp(0f, masterVolume, normalizedVolume);
            localVolume /= 100f;

            if (normalize)
            {
                localVolume = Mathf.Lerp(0f, cachedNormalizedVolume, localVolume);
            }

            Audio.volume = localVolume;
        }

        private void OnDestroy()
        {
            GameSettings.OnAudioUpdate -= UpdateVolume;
        }

        protected virtual void Awake()
        {
            if (normalize)
            {
                // Has to run before UpdateVolume, which overwrites Audio.volume. Reading it
                // afterwards would capture an already scaled volume.
                cachedNormalizedVolume = Audio.volume;
            }
            else
            {
                cachedNormalizedVolume = 1f;
            }

            UpdateVolume();
        }

        private void Start()
        {
            // Subscribing here, after Awake's first UpdateVolume, means later audio refreshes
            // recompute the volume too.
            GameSettings.OnAudioUpdate += UpdateVolume;
        }
    }
}
