using UnityEngine;
using System.Collections.Generic;

namespace FendaTo.TextQuest {
/// <summary>
/// The footstep clips for each ground type; FPSSoundController picks one at random per step.
/// </summary>
[AddComponentMenu("Text Quest/Player/Movement/Walk Sounds")]
public class WalkSounds : MonoBehaviour 
{
	public List<AudioClip> grassSounds = new List<AudioClip>();
	public List<AudioClip> dirtSounds = new List<AudioClip>();
	public List<AudioClip> woodSounds = new List<AudioClip>();
	public List<AudioClip> carpetSounds = new List<AudioClip>();
	public List<AudioClip> rockSounds = new List<AudioClip>();
	public List<AudioClip> waterSounds = new List<AudioClip>();
}

}
