/*
 * Finishes the assigned tutorial room when a collider tagged Player enters this trigger.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class TutorialExit : MonoBehaviour
    {
        public TutorialRoom room;

        private void OnTriggerEnter(Collider col)
        {
            if (col.tag == "Player")
            {
                room.FinishTutorial();
            }
        }
    }
} // namespace FendaTo.TextQuest
