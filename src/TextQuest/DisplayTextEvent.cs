/*
 * Cutscene global action that, in play mode only, shows its text on the HUD info line with the
 * inherited duration and its own fade times, and also echoes the text, prefixed with '>', into the
 * parser output while the input view is open.
 */
using CinemaDirector;
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest {
    /// <summary>
    /// A versatile text event for displaying text to the info view or input view.
    /// </summary>
    [CutsceneItem("Text Quest", "Display Text", CutsceneItemGenre.ActorItem)]
    public class DisplayTextEvent : CinemaGlobalAction {
        [Tooltip("Text to display.")]
        public string text = string.Empty;
        [Tooltip("Fade in duration for alpha tweening.")]
        public float fadeIn = 0.2f;
        [Tooltip("Fade out duration for alpha tweening.")]
        public float fadeOut = 0.2f;

        public override void Trigger() {
            if (Application.isPlaying) {
                UI.Get<HUDView>().SetInfoText(text, duration: duration, fadeIn: fadeIn, fadeOut: fadeOut);
                if (UI.Get<InputView>().IsOpen)
                    Parser.OutputResult(">" + text);
            }
        }

        public override void End() {}
    }
}
