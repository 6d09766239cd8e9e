using System;
using System.Collections.Generic;
using CinemaDirector;
using FendaTo.Common;
using FendaTo.TextQuest;
using UnityEngine;

namespace FendaTo.Host
{
	/// <summary>The first level's troll, and the combat scene its fight loads.</summary>
	public static partial class SceneContent
	{
		static partial void AddCombatScenes(Dictionary<string, Action> scenes)
		{
			scenes.Add(Scenes.SewerCombat, SewerCombat);
		}

		/// <summary>
		/// A troll in the row of the first level's objects, left of the shelf ("/A 1.5" from the
		/// spawn point); gone once beaten or sent off.
		/// </summary>
		static partial void TutorialEnemy()
		{
			Enemy troll = Object<Enemy>("Troll.json", new Vector3(-6f, 0f, 2f));
			troll.combatLevel = LevelId.SewerCombat;
			troll.combatMusic = AudioClip.Create("Troll Battle", 44100, 1, 44100, false);
			troll.defeatedId = CollectionManager.Find<DataId>("Troll_Defeated");
			troll.specialId = CollectionManager.Find<DataId>("Troll_Special");
			Reachable(troll);

			var gone = new GameObject("Troll Gone").AddComponent<EnableGameobject>();
			gone.objects = new[] { troll.gameObject };
			gone.activate = false;
			gone.updateIfAny = true;
			gone.checks = new[]
			{
				new SessionCheckBehaviour.SessionCheck { dataId = troll.defeatedId },
				new SessionCheckBehaviour.SessionCheck { dataId = troll.specialId },
			};
		}

		/// <summary>
		/// The fight: its manager, the two fighters, the areas the typed words appear in, and
		/// short cutscenes for its start and endings. It returns the hero to where the fight began.
		/// </summary>
		static void SewerCombat()
		{
			GamePrefabs.RefreshCombatData();
			var go = new GameObject("Sewer Combat");
			go.SetActive(false);
			TqCombat combat = go.AddComponent<TqCombat>();
			combat.id = LevelId.SewerCombat;
			combat.baseLevel = TextQuestSceneLoader.CurrentLevel;
			combat.spawnId = TextQuestSceneLoader.CurrentSpawnPoint;
			combat.menuCameras.Add(new GameObject("Combat Camera").AddComponent<Camera>());
			new GameObject("Audio System").AddComponent<SECTR_AudioSystem>();

			combat.player = Fighter<PlayerCombatCharacter>("Hero", new Vector3(-2f, 0f, 0f));
			combat.enemy = Fighter<CombatCharacter>("Troll", new Vector3(2f, 0f, 0f));
			combat.rightEquip = GamePrefabs.Child(combat.player.transform, "Right Hand").transform;
			combat.leftEquip = GamePrefabs.Child(combat.player.transform, "Left Hand").transform;
			combat.headEquip = GamePrefabs.Child(combat.player.transform, "Head").transform;

			// The words are shown by the combat view, as an overlay of the scene, while it lasts.
			var words = new GameObject("Combat Words").AddComponent<RectTransform>();
			words.SetParent(UI.Get<CombatView>().root.transform, false);
			combat.playerAttackArea = GamePrefabs.Child(words, "Player Attacks").GetComponent<RectTransform>();
			combat.currentAttackArea = GamePrefabs.Child(words, "Current Attack").GetComponent<RectTransform>();
			combat.enemyAttackArea = GamePrefabs.Child(words, "Enemy Attacks").GetComponent<RectTransform>();
			go.AddComponent<RemoveWithScene>().target = words.gameObject;

			combat.introCutscene = Cutscene(go, "Intro", 1.5f);
			combat.enemyDefeatedCutscene = Cutscene(go, "Enemy Defeated", 3f);
			combat.playerDefeatedCutscene = Cutscene(go, "Player Defeated", 3f);
			combat.fleeCutscene = Cutscene(go, "Flee", 3f);
			go.SetActive(true);
		}

		static T Fighter<T>(string name, Vector3 position) where T : CombatCharacter
		{
			var go = new GameObject(name);
			go.transform.position = position;
			GamePrefabs.Child(go.transform, "Model").AddComponent<Animator>();
			T fighter = go.AddComponent<T>();
			fighter.attackParam = "IsAttacking";
			return fighter;
		}

		static Cutscene Cutscene(GameObject parent, string name, float duration)
		{
			Cutscene cutscene = GamePrefabs.Child<Cutscene>(parent.transform, name);
			cutscene.Duration = duration;
			return cutscene;
		}

		/// <summary>Destroys an object kept outside the scene when the scene goes.</summary>
		sealed class RemoveWithScene : MonoBehaviour
		{
			public GameObject target;

			void OnDestroy()
			{
				if (target) Destroy(target);
			}
		}
	}
}
