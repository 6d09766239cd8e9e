/*
 * Tracks the player crossing a boundary between a lit and a dark area. Entering the trigger stores
 * the Player, marks it InDark, shows the darkness icon and, without a light source, the warning
 * text. Leaving decides the side by which of darkSide and lightSide the player is nearer. On the
 * dark side without light the player dies and the HUD is cleared. On the light side InDark is
 * cleared along with the HUD.
 */
using UnityEngine;
using FendaTo.Common;
using FendaTo.Common.Collections;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The LightDarkTriggerZone class is a custom controller for a trigger zone.
    /// It allows the player to determine the conditions of safety without any certain finality.
    /// </summary>
    [AddComponentMenu("Text Quest/Environment/Light Dark Trigger Zone")]
    public class LightDarkTriggerZone : MonoBehaviour
    {
        public Transform darkSide;
        public Transform lightSide;
        
        public TextColors warningColor = TextColors.Pink;
        public string warningText = "It is dark. You are likely to be eaten by a grue.";

        string WarningText
        {
            get
            {
                // The colour prefix from GlobalVariables.ColorCheck is closed by a color end tag,
                // so the warning shows in warningColor.
                return GlobalVariables.ColorCheck(warningColor) + warningText + "</color>";
            }
        }

        protected Collider cachedCollider;
        protected Collider CachedCollider
        {
            get
            {
                // The collider is looked up once and reused, and looked up again if the cached
                // reference tests false.
                return cachedCollider ? cachedCollider : cachedCollider = GetComponent<Collider>();
            }
        }

        private Player hero;
        void OnTriggerEnter(Collider col)
        {
            if (col.tag == "Player")
            {
                hero = col.GetComponent<Player>();
                // Entering again while already InDark shows nothing new, so the icon and warning
                // appear once per dark stay.
                if (!hero.InDark)
                {
                    hero.InDark = true;

                    Common.UI.Get<HUDView>().ShowDarknessIcon();

                    if (!hero.HasLightSource)
                    {
                        Common.UI.Get<HUDView>().SetInfoText(WarningText, false, 5f, 0.5f, 1f);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on the player, through the hero stored when it entered.
        /// </summary>
        void OnTriggerExit(Collider col)
        {
            if (col.tag != "Player")
                return;
            // The player counts as on the dark side only when strictly nearer to darkSide. Equal
            // distances take the light branch.
            if (Vector3.Distance(col.transform.position, darkSide.position) < Vector3.Distance(col.transform.position, lightSide.position))
            {
                // With a light source on the dark side nothing changes: InDark stays true and the
                // icon stays shown.
                if (!hero.HasLightSource)
                {
                    hero.Die();
                    hero.InDark = false;
                    Common.UI.Get<HUDView>().HideInfoText(1f);
                    Common.UI.Get<HUDView>().HideDarknessIcon();
                }
            }
            else
            {
                hero.InDark = false;
                Common.UI.Get<HUDView>().HideInfoText(1f);
                Common.UI.Get<HUDView>().HideDarknessIcon();
            }
        }
    }
}
