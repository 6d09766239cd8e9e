using UnityEngine;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The UseItemToMove class is an extension of UseItemZone
    /// used for providing the player a transition from success to in-game action
    /// in the Basement Location.
    /// </summary>
    public class UseItemToMove : UseItemZone
    {
        public MoveEnemy movement;
        public bool forward = false;

        protected override void ItemUsed()
        {
            // The enemy starts moving before the base item handling runs.
            movement.StartMove(forward);
            base.ItemUsed();
        }
    }
}
