/*
 * Runs the sword-pulling puzzle. Unless the sword's collected flag is set, Start takes the sword
 * from the pool at its spawn point and makes its Take verb depend on the torches. CheckTorches is
 * called on every Light or Extinguish and decides the outcome: any unlit torch makes Take print
 * cannotPullText, and all torches lit makes Take add the sword to the inventory and sets dataId.
 * OnSwordCollected records the pickup only after that unlock.
 */
using System.Linq;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class HerosGroveManager : LevelManager
	{
		private Item sword;
		
		public string dataId = string.Empty;
		
		public string canPullText = string.Empty;
		public string cannotPullText = string.Empty;
		
		public ItemSpawnInfo swordInfo = new ItemSpawnInfo ();
		
		public TorchObject [] torches = new TorchObject [0];
		
		private void OnLight (InteractiveObject io, Verb verb)
		{
			if (verb.verb == VerbType.Light || verb.verb == VerbType.Extinguish)
			{
				CheckTorches ();
			}
		}
		
		private void CheckTorches ()
		{
			// Returns at the first unlit torch, so the unlock below runs only when every torch is
			// lit; an empty torches array unlocks at once.
			for (int i = 0; i < torches.Length; i++) 
			{
				if (!torches [i].IsLit)
				{
					Verb swordTakeVerb = sword.verbs.FirstOrDefault (v => v.verb == VerbType.Take);
					
					swordTakeVerb.successEffect = SuccessEffectId.Text_Only;
					// An empty text falls back to a random response. Otherwise the custom text is
					// used, for example cannotPullText when a torch is out.
					swordTakeVerb.outputType = string.IsNullOrEmpty (cannotPullText) ? OutputType.Random_Response : OutputType.Custom;
					swordTakeVerb.customOutput = cannotPullText;
					
					return;
				}
			}
			
			// Once unlocked, the torches stop reporting, so putting one out later does not lock
			// the sword again.
			for (int i = 0; i < torches.Length; i++) 
			{
				torches [i].VerbSuccess -= OnLight;
			}
			
			Verb unlockedTakeVerb = sword.verbs.FirstOrDefault (v => v.verb == VerbType.Take);
			
			unlockedTakeVerb.successEffect = SuccessEffectId.Add_To_Inventory;
			
			unlockedTakeVerb.outputType = string.IsNullOrEmpty (canPullText) ? OutputType.Random_Response : OutputType.Custom;
			unlockedTakeVerb.customOutput = canPullText;
			
			Session.SetBool (dataId, true);
		}
		
		private void OnSwordCollected (InteractiveObject io, Verb verb)
		{
			// Checking dataId means a Take made while the sword was still locked, which only
			// printed text, is not counted as collecting it.
			if (verb.verb == VerbType.Take && Session.GetBool (dataId, false))
			{
				io.VerbSuccess -= OnSwordCollected;
				
				Session.SetBool (swordInfo.dataVariableId.name, true);
			}
		}
		
		protected override void Start ()
		{
			// If the puzzle was already solved on an earlier load, the torches are shown lit and
			// no one listens to them.
			if (!Session.GetBool (dataId, false))
			{
				for (int i = 0; i < torches.Length; i++) 
				{
					torches [i].VerbSuccess += OnLight;
				}
			}
			else
			{
				for (int i = 0; i < torches.Length; i++) 
				{
					torches [i].IsLit = true;
				}
			}
			
			if (!Session.GetBool (swordInfo.dataVariableId.name, false))
			{
				sword = PoolManager.Request<Item> (Global.ItemDatabase.FindItem (swordInfo.itemId), swordInfo.spawnPoint);
				// The pooled sword is turned 180 degrees about its local z axis after spawning.
				sword.transform.Rotate (new Vector3 (0.0f, 0.0f, 180.0f));
				
				sword.VerbSuccess += OnSwordCollected;
				
				// Sets the sword's Take verb to match the current torch state straight after
				// spawning.
				CheckTorches ();
			}
			
			// base.Start runs last, after the sword and torches are set up.
			base.Start ();
		}
	}
}
