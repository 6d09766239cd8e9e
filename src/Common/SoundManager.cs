namespace FendaTo.Common
{
    using UnityEngine;

    /// <summary>
    /// One-shot sound effects.
    /// </summary>
    public static class SoundManager
    {
        /// <summary>
        /// Plays the clip once from a temporary object placed where the point is now, so the
        /// sound does not follow it; the object is removed when the clip ends. A null clip is
        /// ignored.
        /// </summary>
        public static void PlaySound(AudioClip clip, Transform point)
        {
            if (!clip) return;

            var player = new GameObject("One Shot Audio");
            player.transform.position = point.position;
            player.AddComponent<AudioSource>().PlayOneShot(clip);
            Object.Destroy(player, clip.length);
        }
    }
}
