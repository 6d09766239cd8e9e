/*
 * Keeps one persistent Global object that serves the game's shared databases and the hero through
 * static properties. The first access to Instance finds a Global in the scene or instantiates the
 * _Global resource and marks it to survive scene loads, and Awake destroys any later copy. Hero is
 * created in the same lazy way and placed at a spawn point, while MoveHero runs a fade-out,
 * teleport and fade-in coroutine on the singleton.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using FendaTo.Common;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Our main game singleton.
	/// </summary>
	public class Global : MonoBehaviour
	{
		public TQDictionary dictionary;
		public LevelFlavorText levelDescriptionsDatabase;
		public GlobalInteractions globalInteractions;
		public ItemDatabase itemDatabase;
		public CombatInfoCollection combatData;
		public Player heroPrefab;

		private static Global instance;
		private Player hero;
		private SpawnPointId lastSpawnPointUsed;

		/// <summary>
		/// Instance of this class for a singleton.
		/// </summary>
		private static Global Instance
		{
			get
			{
				// Unity's bool test also treats a destroyed Global as missing, so a new one is
				// found or loaded.
				if (!instance)
				{
					instance = FindObjectOfType(typeof (Global)) as Global;
					if (!instance)
					{
						instance = Instantiate(Resources.Load("_Global")) as Global;
					}

					// instance is already set at this point, so reading Instance here returns it
					// without searching again.
					DontDestroyOnLoad(Instance.gameObject);
				}

				return instance;
			}
		}

		/// <summary>
		/// Our main character.
		/// </summary>
		public static Player Hero
		{
			get
			{
				if (!Instance.hero)
				{
					Instance.hero = FindObjectOfType<Player>();

					if (Instance.hero == null)
					{
						Instance.hero = Instantiate(Instance.heroPrefab);
					}
					
					DontDestroyOnLoad(Instance.hero.gameObject);

					bool placed = false;
					SpawnPoint[] points = FindObjectsOfType<SpawnPoint>();
					if (points.Length > 0)
					{
						int[] spawnPointValues = EnumExtensions.GetIntValues<SpawnPointId>();

						// Enum values drive the outer loop, so the point whose id comes earliest
						// in GetIntValues wins, not the first point Unity returns; two scene
						// points with the second and first listed ids put the hero at the first
						// listed one.
						for (int i = 0; i < spawnPointValues.Length && !placed; i++)
						{
							foreach (SpawnPoint point in points)
							{
								if ((byte)point.spawnPointId == spawnPointValues[i])
								{
									Instance.hero.mouseX.RotationY = point.transform.eulerAngles.y;
									Instance.hero.transform.position = point.transform.position;
									Instance.hero.transform.rotation = point.transform.localRotation;
									placed = true;
									break;
								}
							}
						}
					}
					
					// No scene point matched any id, so the hero is put at the world origin.
					if (!placed)
					{
						Instance.hero.transform.position = Vector3.zero;
					}
				}

				return Instance.hero ? Instance.hero : null;
			}
		}

		public static Player HeroReference
		{
			// Returns the cached hero without the find, spawn and placement that Hero does, so it
			// can be null.
			get
			{
				return Instance.hero;
			}
		}

		public static TQDictionary Dictionary
		{
			get
			{
				return Instance.dictionary;
			}
		}

		public static GlobalInteractions GlobalInteractions
		{
			get
			{
				return Instance.globalInteractions;
			}
		}

		public static ItemDatabase ItemDatabase
		{
			get
			{
				return Instance.itemDatabase;
			}
		}

		public static LevelFlavorText LevelDescriptions
		{
			get
			{
				return Instance.levelDescriptionsDatabase;
			}
		}

		public static CombatInfoCollection CombatData
		{
			get
			{
				return Instance.combatData;
			}
		}

		public static SpawnPointId LastSpawnPointUsed
		{
			get
			{
				return Instance.lastSpawnPointUsed;
			}
			set
			{
				Instance.lastSpawnPointUsed = value;
			}
		}

		/// <summary>
		///     Gets another behaviour contained in the Global object.
		/// </summary>
		/// <typeparam name="T">Entity to get.</typeparam>
		[CanBeNull]
		public static T Get<T>() where T : MonoBehaviour
		{
			return Instance.GetComponentInChildren<T>();
		}

		public static void MoveHero(Transform target, float fadeTime = 1.0f)
		{
			MoveHero(target, Color.black, TextColors.White, fadeTime);
		}

		public static void MoveHero(Transform target, Color fadeColor, TextColors textColor, float fadeTime = 1.0f)
		{
			Instance.StartCoroutine(Move(target, fadeColor, textColor, fadeTime));
		}

		public static void SetPlayerControl(bool canControl)
		{
			// Tests the cached field rather than Hero, so this never spawns a hero just to lock
			// controls.
			if (Instance.hero)
			{
				Hero.movement.canControl = canControl;
				Hero.mouseX.canLook = canControl;
				Hero.mouseY.canLook = canControl;
				Hero.interaction.canInteract = canControl;
			}
		}

		private static IEnumerator Move(Transform target, Color fadeColor, TextColors textColor, float fadeTime)
		{
			Global.SetPlayerControl(canControl: false);
			UI.Get<FadeView>().FadeOut(fadeColor, fadeTime);
			// Waits slightly longer than the fade time before moving the hero, so the move happens
			// after the fade-out has run its length.
			yield return new WaitForSeconds(fadeTime + 0.01f);

			Hero.transform.position = target.position;
			Hero.transform.rotation = target.localRotation;
			Hero.mouseY.RotationY = 0f;

			UI.Get<InputView>().Close();
			SetPlayerControl(canControl: true);

			UI.Get<FadeView>().FadeIn(fadeColor, fadeTime);
		}
		public static bool openedShed = false;
		private void Awake()
		{
			// Reading Instance may pick another Global first; any object that is not the singleton
			// removes itself.
			if (Instance != this)
			{
				Destroy(gameObject);
			}
		}
	}
}
