/*
 * Plays the music clip on the given mixer group when the trigger is entered or exited, depending
 * on its type, and calls Stop with the clip length minus two.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class MusicTrigger : TextQuestTrigger
	{
		public AudioClip musicClip;
		public UnityEngine.Audio.AudioMixerGroup musicGroup;

		protected override void TriggerEntered()
		{
			if (type == TriggerType.Enter)
			{
				MusicManager.Play(musicClip, 0, 2, 1, musicGroup);
				MusicManager.Stop(musicClip.length - 2, 2);
			}
		}

		protected override void TriggerExited()
		{
			if (type == TriggerType.Exit)
			{
				MusicManager.Play(musicClip, 0, 2, 1, musicGroup);
				MusicManager.Stop(musicClip.length - 2, 2);
			}
		}
	}
}
