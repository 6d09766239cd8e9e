namespace FendaTo.Common
{
    using UnityEngine;

    /// <summary>
    /// One-shot sound effects.
    /// </summary>
    public static class SoundManager
    {
        /// <summary>
        /// Plays the clip once where the point is now; the sound does not follow it. A null clip
        /// is ignored.
        /// </summary>
        public static void PlaySound(AudioClip clip, Transform point)
        {
            if (!clip) return;
            AudioSource.PlayClipAtPoint(clip, point.position);
        }
    }
}
