/*
 * Reflects a dial's session flags in materials, realtime GI emission and looping audio. Each
 * DialGI entry ties one DataId flag to plain renderers, GI-only renderers and spline audio
 * sources. UpdateMaterials reads every flag and applies the active or inactive material and
 * emissive colour, and plays or stops the audio. Start hooks the dial's success event, waits until
 * substance building and the audio system are ready, and then does a first refresh. After that,
 * each successful Move on the dial refreshes everything again.
 */
using FendaTo.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class DialGIListener : MonoBehaviour
    {
        [Serializable]
        public class DialGI
        {
            public DataId id = DataId.None;
            public List<Renderer> targets = new List<Renderer>();
            public List<Renderer> giTargets = new List<Renderer>();
            public List<SECTR_SplineSource> targetAudio = new List<SECTR_SplineSource>();
        }

        public DialSwitch dial;
        public Material activeMat;
        public Material inactiveMat;
        public Material activeGiMat;
        public Material inactiveGiMat;
        public Color activeColor = Color.white;
        public Color inactiveColor = Color.black;
        public List<DialGI> targets = new List<DialGI>();

        /// <summary>
        /// Only Move changes the dial's position, so other successful verbs are ignored.
        /// </summary>
        private void UpdateDial(InteractiveObject io, Verb verb)
        {
            if (verb.verb == VerbType.Move)
            {
                UpdateMaterials();
            }
        }

        public void UpdateMaterials()
        {
            foreach (var dialGI in targets)
            {
                foreach (var target in dialGI.targets)
                {
                    if (Session.GetBool(dialGI.id.name, false))
                    {
                        target.material = activeMat;
                        // Setting the emissive colour updates the renderer's contribution to
                        // realtime global illumination, not just its material.
                        DynamicGI.SetEmissive(target, activeColor);
                    }
                    else
                    {
                        target.material = inactiveMat;
                        DynamicGI.SetEmissive(target, inactiveColor);
                    }
                }
                foreach (var target in dialGI.giTargets)
                {
                    if (Session.GetBool(dialGI.id.name, false))
                    {
                        target.material = activeGiMat;
                    }
                    else
                    {
                        target.material = inactiveGiMat;
                    }
                }
                foreach (var target in dialGI.targetAudio)
                {
                    if (Session.GetBool(dialGI.id.name, false))
                    {
                        target.Play();
                    }
                    else
                    {
                        target.Stop(true);
                    }
                }
            }
        }

        IEnumerator Start()
        {
            // The handler is attached before the waits, so only the first full refresh waits until
            // both systems are ready.
            dial.VerbSuccess += UpdateDial; 
            // Polls once per frame until the build progress reaches 1.
            while (Global.Get<SubstanceManager>().BuildProgress < 1)
            { 
                yield return null;
            }
            while (!SECTR_AudioSystem.Initialized)
            {
                yield return null;
            }
            UpdateMaterials();
        }
    }
}
