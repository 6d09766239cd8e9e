using UnityEngine;
using System.Collections.Generic;
using FendaTo.TextQuest;

namespace FendaTo.TextQuest {
[AddComponentMenu("Text Quest/Player/Movement/Sound Controller")]
public class FPSSoundController : MonoBehaviour 
{
	public bool debug;
	public WalkSounds walkSoundClips; //the walk sound clips monobehaviour
	/// <summary>
	/// Static, so every instance shares it; it keeps the last ground type when the ray finds no
	/// Ground.
	/// </summary>
	public static GroundType currentGround = GroundType.Rock; //the current ground type, will be Grass, Dirt etc
	public List<AudioClip> walkSounds = new List<AudioClip>(); //the default clip to use
	public float walkStepLength = 0.45f;
	public float runStepLenght = 0.38f;
	public float crouchStepLenght = 0.38f;

	private FPSController motor;
	/// <summary>
	/// Starts at -10 so the very first step passes the timing check at once: 0 &gt; 0.45 + -10.
	/// </summary>
	private float lastStep = -10.0f;
	private float stepLength;
	private AudioSource cachedAudioSource;
		
	private AudioSource CachedAudioSource {
		get {
			if (this.cachedAudioSource) {
				return this.cachedAudioSource;
			} else {
				// Unity's bool test treats a destroyed source as missing, so it is looked up
				// again.
				return this.cachedAudioSource = GetComponentInChildren<AudioSource>();
			}
		}
	}

	void PlayStepSounds()
	{
		//wait until we are done stepping
		if (Time.time > stepLength + lastStep) { //these are the normal step sounds
			CheckGround();
			if (debug) {Debug.Log(currentGround.ToString());} //normal CheckGround Debug
			
			//Get the right step sound depending on what ground we are on.
			switch(currentGround)
			{
			case GroundType.Grass:
				// Range with ints excludes the upper bound, so every index is valid; an empty list
				// makes this throw.
				CachedAudioSource.clip = walkSoundClips.grassSounds[UnityEngine.Random.Range(0,walkSoundClips.grassSounds.Count)];
				break;
			case GroundType.Dirt:
				CachedAudioSource.clip = walkSoundClips.dirtSounds[UnityEngine.Random.Range(0,walkSoundClips.dirtSounds.Count)];
				break;
			case GroundType.Wood:
				CachedAudioSource.clip = walkSoundClips.woodSounds[UnityEngine.Random.Range(0,walkSoundClips.woodSounds.Count)];
				break;
			case GroundType.Carpet:
				CachedAudioSource.clip = walkSoundClips.carpetSounds[UnityEngine.Random.Range(0,walkSoundClips.carpetSounds.Count)];
				break;
			case GroundType.Rock:
				CachedAudioSource.clip = walkSoundClips.rockSounds[UnityEngine.Random.Range(0,walkSoundClips.rockSounds.Count)];
				break;
			case GroundType.Water:
				CachedAudioSource.clip = walkSoundClips.waterSounds[UnityEngine.Random.Range(0,walkSoundClips.waterSounds.Count)];
				break;
			default:
				CachedAudioSource.clip = walkSounds[UnityEngine.Random.Range(0,walkSounds.Count)];
				break;
			}
			
			//it should be playing!
			CachedAudioSource.Play();
			lastStep = Time.time;
			
		}
		//other wise do nothing
	}
	
	void CheckGround() //determine which type of ground we are on
	{
		//Raycast to see what is underneath us
		RaycastHit hit;
		Ray ray = new Ray(transform.position, Vector3.down);
		
		// Looks 2.5 units straight down from the object's position; hits on objects without Ground
		// leave currentGround as it was.
		if (Physics.Raycast(ray, out hit, 2.5f)) {//Get groundtype
			if (hit.transform.GetComponent<Ground>()) {
				Ground groundTag = hit.transform.GetComponent<Ground>();
				currentGround = groundTag.GetGroundType(hit.point);
			} 
		}
	}

	private void Awake () 
	{
		stepLength = walkStepLength;
		motor = GetComponent<FPSController>();
	}
	
	/// <summary>
	/// These are separate ifs, so more than one can run in a frame. A second PlayStepSounds call in
	/// the same frame plays nothing because lastStep was just set to the same time. stepLength is
	/// assigned after playing, so a change of gait affects the following step, and the last
	/// matching block wins.
	/// </summary>
	void FixedUpdate () 
	{
		//play walking as default sound
		if (motor.IsWalking && motor.IsGrounded && !motor.IsCrouched)
		{ 
			PlayStepSounds();
			stepLength = walkStepLength;
		}
		
		//play running step sounds, like above except steps are further apart
		if (motor.IsRunning && motor.IsGrounded)
		{
			PlayStepSounds();
			stepLength = runStepLenght;
		}
		
		//play crouch walking step sounds....you get the idea
		if (motor.IsWalking && motor.IsCrouched && motor.IsGrounded)
		{ 
			PlayStepSounds();
			stepLength = crouchStepLenght;
		}
	}
}

}
