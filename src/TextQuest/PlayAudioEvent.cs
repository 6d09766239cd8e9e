/*
 * Cutscene actor action that plays the AudioSource on the triggered actor's GameObject; the actor
 * must have one, and End does nothing.
 */
using UnityEngine;
using CinemaDirector;

namespace FendaTo.TextQuest {
    [CutsceneItem("Audio Source", "Play Audio Source", CutsceneItemGenre.ActorItem)]
    public class PlayAudioEvent : CinemaActorAction {
        #region Override Functions

        public override void Trigger(GameObject Actor) {
            AudioSource source = Actor.GetComponent<AudioSource>();
            source.Play();
        }

        public override void End(GameObject Actor) {}

        #endregion
    }
}
