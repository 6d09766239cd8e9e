using UnityEngine;
using FendaTo.Common.Collections;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The PlainsManager is the main component/controller
    /// used by the Building room of the Glenraccoon Trail location.
    /// </summary>
    public class PlainsManager : LevelManager
    {
        /// <summary>
        /// Not used by the code shown in this class.
        /// </summary>
        public Transform sun;

        /// <summary>
        /// Only passes the autosave flag through to the base class.
        /// </summary>
        public override void OnLevelLoadComplete(bool autosave = true)
        {
            base.OnLevelLoadComplete(autosave);
        }
    }
}
