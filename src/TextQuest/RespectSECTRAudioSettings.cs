/*
 * Applies the base class's volume formula to a SECTR_AudioSource's Volume instead of a Unity
 * AudioSource. The formula mixes the channel and master settings and, when normalize is on, scales
 * by the starting volume.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class RespectSECTRAudioSettings : RespectAudioSettings
    {
        private SECTR_AudioSource cachedSectrAudio;
        /// <summary>
        /// Looked up lazily and cached in the same way as the base Audio property.
        /// </summary>
        private SECTR_AudioSource SECTRAudio { get { return cachedSectrAudio ? cachedSectrAudio : (cachedSectrAudio = GetComponent<SECTR_AudioSource>()); } }

        protected override void UpdateVolume()
        {
            float localVolume = Mathf.Clamp(GameSettings.GetFloat(id, 100f, SettingsUtility.SettingsType.Audio), 0f, 100f);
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

            // The same formula as the base UpdateVolume, but the result is written to the SECTR
            // component.
            SECTRAudio.Volume = localVolume;
        }

        /// <summary>
        /// Does not call base.Awake, so the AudioSource is never read. The SECTR volume is captured
        /// before UpdateVolume overwrites it.
        /// </summary>
        protected override void Awake()
        {
            if (normalize)
            {
                cachedNormalizedVolume = SECTRAudio.Volume;
            }
            else
            {
                cachedNormalizedVolume = 1f;
            }

            UpdateVolume();
        }
    }
}
