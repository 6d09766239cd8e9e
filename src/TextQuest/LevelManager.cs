/*
 * Drives a level scene. On Start it shows a random menu camera, builds materials and starts
 * ambience. On menu load it spawns items, and on level load it places the hero, initializes zones
 * and autosaves. Hints and zones are authored from the editor context menu: UpdateHints reads the
 * hint JSON keyed by the level id, and UpdateZones turns each LevelZoneInfo into a trigger
 * BoxCollider with a LevelZone component kept in levelZones. Spawned items report back through
 * VerbSuccess, so Session flags or stored coordinates are updated when they are taken. The static
 * currentLevel points at the last level whose load completed.
 */
using UnityEngine;
using FendaTo.Common;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Contains methods and events for loading a Level
	/// </summary>
	public class LevelManager : MonoBehaviour
	{
		public LevelId id;
		public bool showZones;
		public Color skyColor = Color.black;
		public TextAsset hintInfo;
		public ItemSpawnInfo[] items = new ItemSpawnInfo[0];
		public List<SECTR_AudioSource> ambience = new List<SECTR_AudioSource>();
		public List<Material> materials = new List<Material>();
		public List<Camera> menuCameras = new List<Camera>();
		public List<LevelHintInfo> hints = new List<LevelHintInfo>();
		public List<LevelZoneInfo> zones = new List<LevelZoneInfo>();


		protected JsonObject levelJson = new JsonObject();
		/// <summary>
		/// Every item spawned by either SpawnItem overload; OnLevelLoadComplete re-initializes
		/// their ObjectRotation.
		/// </summary>
		protected List<Item> spawnedItems = new List<Item>();
		/// <summary>
		/// LevelZone components created by UpdateZones. Start subscribes to their ZoneEntered
		/// events and OnLevelLoadComplete initializes them.
		/// </summary>
		[SerializeField] protected List<LevelZone> levelZones = new List<LevelZone>();


		/// <summary>
		/// Set in OnLevelLoadComplete and exposed through CurrentLevel.
		/// </summary>
		protected static LevelManager currentLevel;
		public static bool initialized = false;

	


		#region Editor
		[ContextMenu("Grab Materials")]
		public virtual void GrabMaterials()
		{
		}

		[ContextMenu("Update Hints")]
		public void UpdateHints()
		{
			ClearHints();
			var hintList = JsonParser.Parse(hintInfo.text).GetArray(id.ToString());
			for (int h = 0; h < hintList.Length; h++)
			{
				LevelHintInfo info = new LevelHintInfo(hintList.GetObjectAtIndex(h));
				var dupHint = hints.FirstOrDefault(x => x.HintId == info.HintId);
				if (dupHint != null && info.criteria.Count > 0)
				{
					dupHint.criteria.Add(info.criteria[0]);
				}
				else
				{
					hints.Add(info);
				}
			}
		}

		[ContextMenu("Clear Hints")]
		public void ClearHints()
		{
			hints.Clear();
		}

		[ContextMenu("Update Zones")]
		public void UpdateZones()
		{
			// Bounds are recalculated for every zone first, so the colliders below use current
			// values.
			for (int z = 0; z < zones.Count; z++)
			{
				zones[z].CalculateBounds();
			}

			foreach (var zone in zones)
			{
				if (zone.zoneParent)
				{
					var zcol = zone.zoneParent.gameObject.GetOrAddComponent<BoxCollider>();
					zcol.isTrigger = true;
					// The collider center is the offset of the zone center from the parent's
					// position, and its size is the full bounds size.
					zcol.center = zone.Center - zone.zoneParent.transform.position;
					zcol.size = zone.Bounds.size;
					//set layer
					zone.zoneParent.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
					var idZone = zone.zoneParent.gameObject.GetOrAddComponent<LevelZone>();
					idZone.zoneId = zone.id;
					// The Contains check stops repeated runs from registering the same component
					// twice.
					if (!levelZones.Contains(idZone))
						levelZones.Add(idZone);
				}
			}
			// Purging after the loop drops entries that have become null.
			zones.RemoveAll(z => z == null);
			levelZones.RemoveAll(z => z == null);
		}

		[ContextMenu("Clear Zones")]
		public void ClearZones()
		{
			foreach (var zone in zones)
			{
				if (zone.zoneParent)
				{
					var col = zone.zoneParent.GetComponent<BoxCollider>();
					if (col)
					{
						DestroyImmediate(col);
					}
					//set layer
					zone.zoneParent.gameObject.layer = zone.zoneParent.transform.parent ? zone.zoneParent.transform.parent.gameObject.layer : LayerMask.NameToLayer("Default");
					var idZone = zone.zoneParent.GetComponent<LevelZone>();
					if (idZone != null)
					{
						DestroyImmediate(idZone);
					}
				}
			}
			zones.Clear();
			levelZones.RemoveAll(z => z == null);
		}

		/// <summary>
		/// Removes one zone by index and destroys its collider and LevelZone component; the index
		/// must be in range.
		/// </summary>
		public void RemoveZone(int index)
		{
			if (zones[index].zoneParent)
			{
				var col = zones[index].zoneParent.GetComponent<BoxCollider>();
				if (col)
				{
					DestroyImmediate(col);
				}
				var idZone = zones[index].zoneParent.GetComponent<LevelZone>();
				if (idZone != null)
				{
					DestroyImmediate(idZone);
				}

			}
			zones.RemoveAt(index);
			levelZones.RemoveAll(z => z == null);
		}
		#endregion

		public static LevelManager CurrentLevel { get { return currentLevel; } }


		/// <summary>
		/// Returns the text of the first hint, in list order, whose criteria all hold, or null when
		/// none do. A hint with no criteria always qualifies.
		/// </summary>
		public string GetHint()
		{
			for (int h = 0; h < hints.Count; h++)
			{
				if (hints[h].ShowHint)
					return hints[h].hint;
			}
			return null;
		}

		public virtual void ResetLevel()
		{
			// Temporary session data is cleared before this level is reloaded at the current spawn
			// point.
			Session.ClearTemp();
			TextQuestSceneLoader.LoadScene(id, TextQuestSceneLoader.CurrentSpawnPoint, true, true, 2f, 2f);
		}

		public virtual void OnMenuLoadComplete()
		{
			// Items recorded in this level's session info are respawned at their stored position
			// and rotation with rotation enabled. Their handler is swapped so that taking them
			// removes the stored coordinate instead of setting a spawn flag.
			var itemsCollected = Session.GetLevelInfo(id).items;
			for (int i = 0; i < itemsCollected.Count; i++)
			{
				var item = SpawnItem(itemsCollected[i].id, itemsCollected[i].position, itemsCollected[i].rotation);
				if (item.GetComponent<ObjectRotation>() != null)
				{
					item.GetComponent<ObjectRotation>().enabled = true;
				}
				item.VerbSuccess -= OnSpawnItemCollected;
				item.VerbSuccess += OnItemCoordCollected;
			}
			foreach (var item in items)
			{
				// An authored item whose data flag is set counts as already taken and is not
				// spawned. Otherwise it spawns only if it is not tied to a difficulty or is tied
				// to the current one.
				if (!Session.GetBool(item.dataVariableId.name, false))
				{
					if (item.difficultyExclusive == GameDifficulty.None || item.difficultyExclusive == Session.Difficulty)
					{
						SpawnItem(item.itemId, item.spawnPoint);
					}
				}
			}
		}

		public virtual void OnLevelLoadComplete(bool autosave = true)
		{
			//Disable all menu cameras.
			DisableMenuCamera();

			// From here on, CurrentLevel returns this manager.
			currentLevel = this;

			//Enable hero
			if (Global.HeroReference != null && Global.Hero.gameObject.activeSelf == false)
			{
				Global.Hero.gameObject.SetActive(true);
			}

			Global.Hero.Spawn(true);
			UI.Open<HUDView>();

			//Set player position
			var spawnPoint = FindSpawnPoint(TextQuestSceneLoader.CurrentSpawnPoint);
			if (spawnPoint != null)
			{
				Global.Hero.movement.movement.Velocity = Vector3.zero;
				Global.Hero.transform.position = spawnPoint.transform.position;
				Global.Hero.transform.rotation = spawnPoint.transform.rotation;
				// Mouse-look yaw is set to the spawn point's heading and pitch is reset, so the
				// view matches the spawn rotation.
				Global.Hero.mouseX.RotationY = spawnPoint.transform.eulerAngles.y;
				Global.Hero.mouseY.RotationY = 0;

				Global.Hero.InDark = spawnPoint.inDark;
				Global.Hero.CheckDark();

				Global.SetPlayerControl(true);
			}

			//Check item rotations
			foreach (var item in spawnedItems)
			{
				var rotation = item.GetComponent<ObjectRotation>();
				if (rotation != null)
				{
					rotation.Initialize();
				}
			}

			//Set sky
			if (Camera.main)
			{
				Camera.main.backgroundColor = skyColor;
			}
			else
			{
				// With no main camera yet, CameraDelay waits frame by frame and applies the sky
				// color once a camera exists.
				StartCoroutine(CameraDelay());
			}

			for (int z = 0; z < levelZones.Count; z++)
			{
				levelZones[z].Initialize();
			}

			Session.EquipItems();
			if (spawnPoint != null)
			{
				// LoadDelay records the spawn zone as current and shows the level and zone name
				// once the loading view closes.
				StartCoroutine(LoadDelay(spawnPoint.surroundingZone));
			}
			if (autosave)
				AutosaveLevel();
		}

		/// <summary>
		/// Items come from the pool, so each time the collider, model and layer are re-enabled and
		/// rotation is reset to its initial setting. The item is tracked in spawnedItems and
		/// subscribed to OnSpawnItemCollected.
		/// </summary>
		public virtual Item SpawnItem(ItemId id, Transform spawnPoint)
		{
			var item = PoolManager.Request<Item>(Global.ItemDatabase.FindItem(id, string.Empty), spawnPoint);
			item.InteractionCollider.enabled = true;
			item.Model.SetActive(true);
			item.Model.layer = GlobalVariables.LayerInteractive;
			if (item.GetComponent<ObjectRotation>() != null)
				item.GetComponent<ObjectRotation>().enabled = item.GetComponent<ObjectRotation>().initiallyEnabled;
			item.VerbSuccess += OnSpawnItemCollected;
			spawnedItems.Add(item);
			return item;
		}

		/// <summary>
		/// Same as the Transform overload, but places the item at an explicit position and
		/// rotation; OnMenuLoadComplete uses it for stored coordinates.
		/// </summary>
		public virtual Item SpawnItem(ItemId id, Vector3 pos, Quaternion rot)
		{
			var item = PoolManager.Request<Item>(Global.ItemDatabase.FindItem(id, string.Empty), pos, rot);
			item.InteractionCollider.enabled = true;
			item.Model.SetActive(true);
			item.Model.layer = GlobalVariables.LayerInteractive;
			if (item.GetComponent<ObjectRotation>() != null)
				item.GetComponent<ObjectRotation>().enabled = item.GetComponent<ObjectRotation>().initiallyEnabled;
			item.VerbSuccess += OnSpawnItemCollected;
			spawnedItems.Add(item);
			return item;
		}

		public void GenerateMaterials()
		{
			Global.Get<SubstanceManager>().BuildMaterials(materials.ToArray());
		}

		protected void StartAmbience()
		{
			foreach (var sound in ambience)
			{
				sound.Play();
			}
		}

		/// <summary>
		/// On Take, marks the first spawn entry for this item id whose flag is not yet set, then
		/// unsubscribes. With two entries for the same item id, each take sets one more flag.
		/// </summary>
		protected virtual void OnSpawnItemCollected(InteractiveObject io, Verb verb)
		{

			Item item = io as Item;
			if (verb.verb == VerbType.Take)
			{
				foreach (var i in items)
				{
					if (item.Id == i.itemId && !Session.GetBool(i.dataVariableId.name, false))
					{
						item.VerbSuccess -= OnSpawnItemCollected;
						Session.SetBool(i.dataVariableId.name, true);
						break;
					}
				}
			}
		}

		/// <summary>
		/// On Take, removes the item's stored coordinate from the session.
		/// </summary>
		protected void OnItemCoordCollected(InteractiveObject item, Verb verb)
		{
			if (verb.verb == VerbType.Take)
			{
				Session.RemoveItemCoordinate(item as Item);
			}
		}

		//Zone events
		protected virtual void OnZoneEntered(LevelZone zone)
		{
			UI.Get<HUDView>().SetInfoText(zone.zoneId.name, true, 5f, 1f, 1f);
		}

		/// <summary>
		/// Stores the level, spawn point and hero position as session strings, then saves the
		/// session.
		/// </summary>
		protected virtual void AutosaveLevel()
		{
			Session.SetSessionString("level", TextQuestSceneLoader.CurrentLevel.ToString());
			Session.SetSessionString("spawn", TextQuestSceneLoader.CurrentSpawnPoint.ToString());
			Session.SetSessionString("position", Global.Hero.transform.position.ToString());
			Session.SaveSession(false);
		}

		protected virtual void DisableMenuCamera()
		{
			for (int c = 0; c < menuCameras.Count; c++)
			{
				menuCameras[c].gameObject.SetActive(false);
			}
			// Restores full volume, undoing the half volume set while a menu camera is showing.
			AudioListener.volume = 1.0f;
		}

		protected virtual void SetupMenuCamera()
		{
			AudioListener.volume = 0.5f;
			// Random.Range with ints excludes the upper bound, so exactly one camera is enabled
			// when the list is non-empty; with 3 cameras, rand is 0, 1 or 2. An empty list enables
			// none.
			var rand = UnityEngine.Random.Range(0, menuCameras.Count);
			for (int c = 0; c < menuCameras.Count; c++)
			{
				if (rand == c)
				{
					menuCameras[c].gameObject.SetActive(true);
				}
				else
				{
					menuCameras[c].gameObject.SetActive(false);
				}
			}
		}

		SpawnPoint FindSpawnPoint(SpawnPointId spawnPointId)
		{
			// Searches the active SpawnPoint objects in the scene and returns null if none match.
			SpawnPoint[] spawnPoints = GameObject.FindObjectsOfType<SpawnPoint>();

			//Check first if there is a spawn with exact same id.
			foreach (var point in spawnPoints)
			{
				if (point.spawnPointId == spawnPointId)
				{
					return point;
				}
			}

			//Look for base ids in id.
			var idVals = EnumExtensions.GetIntValues<SpawnPointId>();
			for (int i = 0; i < idVals.Length; i++)
			{
				foreach (var point in spawnPoints)
				{
					if ((byte)point.spawnPointId == idVals[i])
					{
						return point;
					}
				}
			}
			return null;
		}

		IEnumerator CameraDelay()
		{
			while (Camera.main == null)
			{
				yield return null;
			}
			Camera.main.backgroundColor = skyColor;
			yield break;
		}

		IEnumerator LoadDelay(LevelZoneId zoneId)
		{
			// Set immediately so that a LevelZone trigger at the spawn does not re-announce the
			// zone the player starts in.
			LevelZone.currentZoneId = zoneId;

			while (UI.Get<LoadingView>().IsOpen)
			{
				yield return null;
			}
			UI.Get<HUDView>().SetInfoText(string.Format("{0}\n{1}", id.ToString(), zoneId.name), true, 5f, 2f, 1f);
		}

		protected virtual void Start()
		{
			// The zone handlers subscribed below show each zone's name in the HUD when the player
			// enters it.
			SetupMenuCamera();
			GenerateMaterials();
			StartAmbience();
			for (int z = 0; z < levelZones.Count; z++)
			{
				levelZones[z].ZoneEntered += OnZoneEntered;
			}
		}
	}
}
