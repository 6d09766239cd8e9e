/*
 * Runs the throne-room sequence. Awake hooks the cutscene-finished, curtains and exit-door
 * handlers. Start then branches on the session flag throneTriggeredId: if it is set, Start
 * rebuilds the finished state directly; if not, it hides the barriers, stops their audio and waits
 * for the throne trigger. OnThroneTriggered records the flag, lights the barriers, closes the
 * throne-room door and plays the cutscene, and its completion puts out the torches and damages the
 * den door. Opening the curtains hands the parser's focus to the lever. The exit door leads out
 * only once exitDoorOpenedId is set.
 */
using UnityEngine;
using FendaTo.Common;
using CinemaDirector;

namespace FendaTo.TextQuest
{
	public class CastleQuartersManager : LevelManager 
	{
		public DataId throneTriggeredId = DataId.None;
		public DataId exitDoorOpenedId = DataId.None;
		
		public Color magicColor = Color.magenta;
		
		public Material litPipeMat;
		public Material litMagicMat;
		
		public TextQuestTrigger throneTrigger;
		
		[AnimatorTarget("kingAnimator")]
		public string kingPetrified = string.Empty;
		
		public Animator kingAnimator;
		
		public InteractiveObject king;
		
		public InteractiveObject exitDoor;
		
		public Door secretCurtains;
		public Door throneRoomDoor;
		
		public Door denDoor;
		
		public TextAsset denDoorDamagedInfo;
		
		public Switch secretLever;
		
		public SECTR_RegionSource[] magicAudio = new SECTR_RegionSource[0];
		public Renderer[] magicBarriers = new Renderer[0];
		public GameObject[] torches = new GameObject[0];
		
		public GameObject magicVortexPrefab;
				
		public Cutscene wizardAppears;
		
		public Transform magicWall;
		
		public ProceduralMaterial torchMaterial;
		
		/// <summary>
		/// An empty override that is still reachable from the inspector context menu.
		/// </summary>
		[ContextMenu ("Grab Materials")] 
		public override void GrabMaterials () {}
		
		private void OnThroneTriggered () 
		{
			// The flag is written before any visuals change; on later loads Start reads it to
			// restore this state without the trigger or the cutscene.
			Session.SetBool (throneTriggeredId.name, true);
			
			TextQuestSceneLoader.CurrentSpawnPoint = SpawnPointId.CastleThrone;
			
			foreach (Renderer magicBarrier in magicBarriers) 
			{
				magicBarrier.gameObject.SetActive (true);
				
				DynamicGI.SetEmissive (magicBarrier, magicColor);
			}
			
			foreach (SECTR_RegionSource magicSource in magicAudio) 
			{
				magicSource.Play ();
			}
			
			throneRoomDoor.Close ();
			
			// The cutscene's CutsceneFinished event, hooked in Awake, runs OnCutsceneComplete,
			// which puts out the torches and opens the den door.
			wizardAppears.Play ();
		}
		
		private void OnCurtainsOpened (InteractiveObject curtains, Verb passedVerb)
		{
			// Only Open or Move counts. The handler unsubscribes itself and swaps the parser's
			// interacted objects from the curtains to the lever, so it acts at most once.
			if (passedVerb.verb == VerbType.Open || passedVerb.verb == VerbType.Move) 
			{
				Parser.RemoveInteractedObjects (new InteractiveObject [] { secretCurtains });
				secretCurtains.VerbSuccess -= OnCurtainsOpened;
				
				Parser.SetInteractedObjects (new InteractiveObject [] { secretLever });
				
				secretCurtains.Open ();
			}
		}
		
		private void OnExitOpened (InteractiveObject io, Verb v)
		{
			// Every successful verb on the exit door arrives here, but the scene loads only after
			// the exitDoorOpenedId flag is true.
			if (Session.GetBool (exitDoorOpenedId.name, false))
				TextQuestSceneLoader.LoadScene (LevelId.CastleExit, SpawnPointId.None, true, false, 2.0f, 2.0f);
		}
		
		/// <summary>
		/// sender and e are never read, which lets Start call this with nulls. Each torch must have
		/// a Renderer, a ParticleSystem and an AudioSource among its children.
		/// </summary>
		private void OnCutsceneComplete (object sender, CutsceneEventArgs e)
		{
			foreach (GameObject torch in torches) 
			{
				Renderer rend = torch.GetComponentInChildren<Renderer>();
				ParticleSystem particles = torch.GetComponentInChildren<ParticleSystem>();
				AudioSource source = torch.GetComponentInChildren<AudioSource>();
				
				rend.material = torchMaterial;
				// Refreshes the renderer's contribution to global illumination after the material
				// swap.
				DynamicGI.UpdateMaterials (rend);
				
				particles.Stop ();
				source.Stop ();
			}
			
			denDoor.Open ();
			// After the door opens, its info asset is replaced and UpdateObject applies the new
			// description.
			denDoor.objectInfoJson = denDoorDamagedInfo;
			denDoor.UpdateObject ();
		}
		
		private void Awake ()
		{
			wizardAppears.CutsceneFinished += OnCutsceneComplete;
			secretCurtains.VerbSuccess += OnCurtainsOpened;
			exitDoor.VerbSuccess += OnExitOpened;
		}
		
		protected override void Start ()
		{
			base.Start ();
			
			// Restore path for an already triggered throne: it lights the same barriers and audio
			// as OnThroneTriggered, sets the king's petrified animator bool, and then applies the
			// cutscene-complete state directly.
			if (Session.GetBool (throneTriggeredId.name, false))
			{
				foreach (Renderer magicBarrier in magicBarriers) 
				{
					magicBarrier.gameObject.SetActive (true);
					
					DynamicGI.SetEmissive (magicBarrier, magicColor);
				}
				
				foreach (SECTR_RegionSource magicSource in magicAudio) 
				{
					magicSource.Play ();
				}
				
				king.GetModule<AnimationModule> ().SetBool (kingPetrified, true);
				
				OnCutsceneComplete (null, null);
			}
			else
			{
				foreach (Renderer magicBarrier in magicBarriers) 
				{
					// Emission is cleared to black before each barrier is hidden.
					DynamicGI.SetEmissive (magicBarrier, new Color (0.0f, 0.0f, 0.0f, 0.0f));
					magicBarrier.gameObject.SetActive (false);
				}
				
				foreach (SECTR_RegionSource magicSource in magicAudio) 
				{
					magicSource.Stop (true);
				}
				
				// The throne trigger is listened to only while the flag is unset.
				throneTrigger.TriggerEnter += OnThroneTriggered;
			}
		}
	}
}
