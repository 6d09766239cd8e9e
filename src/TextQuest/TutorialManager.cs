/*
 * Runs the tutorial rooms in a fixed order. It listens for each room's completion, advances the
 * static current room id, and moves the player to the next room behind a fade. Only the current
 * room's object is kept active, and finishing the puzzle room unsubscribes from every room and
 * loads the plains level.
 */
using UnityEngine;
using System.Collections;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class TutorialManager : LevelManager
	{
	    public TutorialRoom[] rooms = new TutorialRoom[0];
		/// <summary>
		/// Static, so the room reached so far survives a reload of this level, and a reset places
		/// the player back in that room.
		/// </summary>
		public static TutorialRoom.TutorialId currentRoom = TutorialRoom.TutorialId.Movement;

	    public override void ResetLevel()
	    {
	        foreach (TutorialRoom room in rooms)
	        {
	            if (room.id == currentRoom)
	            {
	                UpdateRooms();
					// A reset only moves the player to the current room's spawn point; the room's
					// tutorial is not restarted.
					Global.Hero.transform.position = room.spawnPoint.position;
					Global.Hero.transform.rotation = room.spawnPoint.rotation;
					break;
	            }
	        }
			
			base.ResetLevel();
	    }

		void OnTutorialCompleted(TutorialRoom.TutorialId roomId)
		{
		    // The order is Movement, Sprinting, Interaction, Menu, Puzzle. Any other id leaves
		    // currentRoom unchanged, so the player is moved back into the same room.
		    switch (roomId)
		    {
		        case TutorialRoom.TutorialId.Movement:
					currentRoom = TutorialRoom.TutorialId.Sprinting;
		            break;
		        case TutorialRoom.TutorialId.Sprinting:
					currentRoom = TutorialRoom.TutorialId.Interaction;
		            break;
		        case TutorialRoom.TutorialId.Interaction:
					currentRoom = TutorialRoom.TutorialId.Menu;
		            break;
		        case TutorialRoom.TutorialId.Menu:
					currentRoom = TutorialRoom.TutorialId.Puzzle;
		            break;
		        case TutorialRoom.TutorialId.Puzzle:
		            EndTutorial();
		            return;
		    }

			StartCoroutine(MovePlayer());
		}

		void EndTutorial()
		{
			foreach (TutorialRoom room in rooms)
			{
				room.OnTutorialComplete -= new TutorialRoom.TutorialEvent(OnTutorialCompleted);
			}
			
			TextQuestSceneLoader.LoadScene(LevelId.Plains, SpawnPointId.Plains, true, true, 2.0f, 2.0f);
		}

        void UpdateRooms()
	    {
	        foreach (TutorialRoom room in rooms)
	        {
	            if (room.id == currentRoom)
	            {
                    room.gameObject.SetActive(true);
	            }
	            else
	            {
	                room.gameObject.SetActive(false);
	            }
	        }
	    }

		IEnumerator MovePlayer()
	    {
	        // Player input stays off for the one-second fade out and the room switch, and comes
	        // back before the two-second fade in.
	        Global.SetPlayerControl(false);

	        UI.Get<FadeView>().FadeOut(1.0f);
	        yield return new WaitForSeconds(1.0f);
	        
	        foreach (TutorialRoom room in rooms)
	        {
	            if (room.id == currentRoom)
	            {
	                UpdateRooms();
					Global.Hero.transform.position = room.spawnPoint.position;
					Global.Hero.transform.rotation = room.spawnPoint.rotation;
	                room.StartTutorial();
	                break;
	            }
	        }

			UI.Get<InputView>().Close();
	        Global.SetPlayerControl(true);
			UI.Get<FadeView>().FadeIn(2.0f);
	    }

		void Awake()
		{
		    foreach (TutorialRoom room in rooms)
		    {
				// Every room is subscribed here, and the current room's StartTutorial is called
				// both in this loop and again in the loop below.
				room.OnTutorialComplete += new TutorialRoom.TutorialEvent(OnTutorialCompleted);
		        if (room.id == currentRoom)
		        {
		            room.StartTutorial();
		        }
		    }

		    UpdateRooms();

		    foreach (TutorialRoom room in rooms)
		    {
		        if (room.id == currentRoom)
		        {
		            UpdateRooms();
					Global.Hero.transform.position = room.spawnPoint.position;
					Global.Hero.transform.rotation = room.spawnPoint.rotation;
		            room.StartTutorial();
		            break;
		        }
		    }
		}
	} // class TutorialManager
} // namespace FendaTo.TextQuest
