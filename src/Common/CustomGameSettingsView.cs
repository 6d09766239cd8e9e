using FendaTo.Common;
using UnityEngine;
using UnityEngine.Events;

namespace FendaTo.Common
{
    /// <summary>
    /// Logical and display container for custom game settings and variables in the create view
    /// </summary>
    public class CustomGameSettingsView : MonoBehaviour
    {
        
    }
}
