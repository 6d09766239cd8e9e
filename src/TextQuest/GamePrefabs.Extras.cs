#region Using Statements

using System.Collections.Generic;

using UnityEngine;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The hero's footstep clips.
    /// </summary>
    public static partial class GamePrefabs
    {
        #region Methods

        /// <summary>
        /// Missing art: one blank tenth-of-a-second clip per ground type, named after it, and one
        /// for ground with no clips of its own.
        /// </summary>
        static partial void AddExtrasToGlobal(GameObject go, Global global)
        {
            WalkSounds steps = global.heroPrefab.GetComponent<WalkSounds>();
            var lists = new Dictionary<GroundType, List<AudioClip>>
            {
                { GroundType.Grass, steps.grassSounds },
                { GroundType.Dirt, steps.dirtSounds },
                { GroundType.Wood, steps.woodSounds },
                { GroundType.Carpet, steps.carpetSounds },
                { GroundType.Rock, steps.rockSounds },
                { GroundType.Water, steps.waterSounds },
                { GroundType.Metal, global.heroPrefab.GetComponent<FPSSoundController>().walkSounds },
            };
            foreach (KeyValuePair<GroundType, List<AudioClip>> pair in lists)
            {
                pair.Value.Add(AudioClip.Create("Step " + pair.Key, 4410, 1, 44100, false));
            }
        }

        #endregion
    }
}
