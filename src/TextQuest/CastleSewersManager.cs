/*
 * Runs the sewer valve puzzle. Start subscribes to the magic seal, hides the troll if it was
 * defeated and starts PipesCoroutine. That coroutine waits for SubstanceManager to finish
 * building, applies the start-of-flow materials, and then either restores the solved state or
 * starts listening to Session.BoolUpdated. When all three valve flags are true, OnValveUpdated
 * lights the outflow pipes, hides the waterfall, shows the rotating seal, sets waterId and stops
 * listening. Taking, equipping, examining or hitting the seal loads nextLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class CastleSewersManager : LevelManager 
	{
		/// <summary>
		/// One renderer lit at the start of the flow, together with the GI listener that must use
		/// the same material instance.
		/// </summary>
		[System.Serializable]
		public class StartRenderer
		{
			public Renderer renderer;
			public Material litMat;
			
			public DialGIListener listener;
			
			public Color startColor = Color.white;
			
			private Material cachedLitMat;
			
			/// <summary>
			/// Instantiates a copy of litMat on first access and returns that copy afterwards, so
			/// SetColor calls never touch the shared asset, and the renderer and the listener share
			/// one instance.
			/// </summary>
			public Material CachedLitMat {
				get {
					if (cachedLitMat != null)
						return cachedLitMat;
					return cachedLitMat = Object.Instantiate (litMat);
				}
			}
		}
		
		public DataId trollDefeated = DataId.None;
		
		public DataId valve1Id = DataId.None;
		public DataId valve2Id = DataId.None;
		public DataId valve3Id = DataId.None;
		
		public DataId waterId = DataId.None;
		
		public Color litColor = Color.white;
		
		public LevelId nextLevel = LevelId.Plains;
		
		public Material pipesMatLit;
		public Material pipesMagicFlowing;
		
		public GameObject waterfallObject;
		
		public GameObject troll;
		
		public List<Renderer> finalOutflow = new List<Renderer>();
		public List<Renderer> finalOutflowGi = new List<Renderer>();
		
		public List<StartRenderer> startInFlow = new List<StartRenderer>();
		
		public InteractiveObject magicSeal;
		
		public AudioSource waterfallAudio;
		
		public SECTR_SplineSource sewageAudio;
		
		private Material cachedLitMat;
		
		/// <summary>
		/// A single copy of pipesMagicFlowing, created once and assigned to every renderer in
		/// finalOutflowGi.
		/// </summary>
		private Material CachedLitMat {
			get {
				if (cachedLitMat != null)
					return cachedLitMat;
				return cachedLitMat = Instantiate (pipesMagicFlowing);
			}
		}
		
		[ContextMenu ("Grab Materials")] 
		public override void GrabMaterials () {}
		
		private void OnValveUpdated (string id, bool value)
		{
			// BoolUpdated fires for any session flag, so only the three valve ids pass. For
			// example, with valves 1 and 2 already true, setting valve 3 true runs the whole
			// block.
			if (id == valve1Id.name || id == valve2Id.name || id == valve3Id.name)
			{
				if (Session.GetBool (valve1Id.name, false) && Session.GetBool (valve2Id.name, false) && Session.GetBool (valve3Id.name, false))
				{
					foreach (Renderer r in finalOutflow) 
					{
						r.material = pipesMatLit;
						
						DynamicGI.SetEmissive (r, litColor);
					}
					
					foreach (Renderer r in finalOutflowGi) 
					{
						r.material = CachedLitMat;
						r.material.SetColor ("_EmissiveColor", litColor);
						
						if (r.GetComponent<MaterialScroll> () != null)
							r.GetComponent<MaterialScroll> ().scrollable = true;
					}
					
					waterfallObject.SetActive (false);
					waterfallAudio.Stop ();
					
					magicSeal.gameObject.SetActive (true);
					magicSeal.GetComponent<ObjectRotation> ().Initialize ();
					
					Session.SetBool (waterId.name, true);
					// Unsubscribing after writing waterId makes the solved state apply only once
					// per load.
					Session.BoolUpdated -= OnValveUpdated;
				}
			}
		}
		
		private void OnSealInteract (InteractiveObject io, Verb verb)
		{
			switch (verb.verb) 
			{
			// Only these four verbs move the player on; other verbs on the seal do nothing here.
			case VerbType.Take: case VerbType.Equip: case VerbType.Examine: case VerbType.Hit:
				TextQuestSceneLoader.LoadScene (nextLevel, SpawnPointId.None, true, false, 0.0f, 2.0f);
				break;
			}
		}
		
		private void OnDestroy ()
		{
			// The handler sits on a static Session event, so it is removed when this manager is
			// destroyed.
			Session.BoolUpdated -= OnValveUpdated;
		}
		
		public override void OnMenuLoadComplete ()
		{
			base.OnMenuLoadComplete ();
			
			waterfallAudio.Play ();
		}
		
		public override void OnLevelLoadComplete (bool autosave = true)
		{
			base.OnLevelLoadComplete (autosave);
			
			sewageAudio.Play ();
		}
		
		private IEnumerator PipesCoroutine ()
		{
			// Polls once per frame until BuildProgress reaches 1.0, so the materials below are
			// assigned only after SubstanceManager reports the build finished.
			while (Global.Get<SubstanceManager> ().BuildProgress < 1.0f) 
			{
				yield return null;
			}
			
			foreach (StartRenderer sr in startInFlow) 
			{
				sr.CachedLitMat.SetColor ("_EmissionColor", sr.startColor);
				sr.renderer.material = sr.CachedLitMat;
				
				sr.listener.activeGiMat = sr.CachedLitMat;
				sr.listener.UpdateMaterials ();
				
				DynamicGI.SetEmissive (sr.renderer, sr.startColor);
			}
			
			// The water is already solved: this applies the same pipes, waterfall and seal state
			// as OnValveUpdated, but without stopping the waterfall audio or touching Session.
			if (Session.GetBool (waterId.name, false))
			{
				foreach (Renderer r in finalOutflow) 
				{
					r.material = pipesMatLit;
					
					DynamicGI.SetEmissive (r, litColor);
				}
				
				foreach (Renderer r in finalOutflowGi) 
				{
					r.material = CachedLitMat;
					r.material.SetColor ("_EmissiveColor", litColor);
					
					if (r.GetComponent<MaterialScroll> () != null)
						r.GetComponent<MaterialScroll> ().scrollable = true;
				}
				
				waterfallObject.SetActive (false);
				
				magicSeal.gameObject.SetActive (true);
				magicSeal.GetComponent<ObjectRotation> ().Initialize ();
			}
			else
			{
				// Unsolved: the handler listens for valve changes and the seal stays hidden until
				// all three are set.
				Session.BoolUpdated += OnValveUpdated;
				
				magicSeal.gameObject.SetActive (false);
			}
		}
		
		protected override void Start ()
		{
			base.Start ();
			
			// The seal handler is attached even while the seal is inactive, so it works as soon as
			// the seal is shown.
			magicSeal.VerbSuccess += OnSealInteract;
			
			if (Session.GetBool (trollDefeated.name, false))
			{
				troll.SetActive (false);
			}
			
			StartCoroutine (PipesCoroutine ());
		}
	}
}
