#region Using Statements

using System.Collections.Generic;

using UnityEngine;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Objects the parser can always address wherever the hero is; it looks here after the nearby
    /// objects and before the inventory.
    /// </summary>
    public class GlobalInteractions : MonoBehaviour
    {
        public List<InteractiveObject> globalInteractions = new List<InteractiveObject>();
    }
}
