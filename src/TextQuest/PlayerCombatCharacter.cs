using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest {
    /// <summary>
    /// The hero in combat: a combat character whose renderers take the player's favourite colour.
    /// </summary>
    public class PlayerCombatCharacter : CombatCharacter {
        public Renderer[] coloredRenderers = new Renderer[0];

        public void SetColor(Color color) {
            foreach (Renderer coloredRenderer in coloredRenderers) {
                coloredRenderer.material.SetColor("_Color", color);
            }
        }
    }
}
