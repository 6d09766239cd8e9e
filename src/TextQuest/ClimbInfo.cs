/*
 * Holds one climbable direction: either a level and spawn point to load, or a point in the scene
 * to move the hero to, plus the reply shown when the hero is already there. Values come from a
 * JSON object given to the constructor, which passes it to FromJson; ToJson writes nothing back.
 */
using FendaTo.Common;
using System;
using UnityEngine;

namespace FendaTo.TextQuest {
    [Serializable]
    public class ClimbInfo : IJsonSerializable {
        //optional
        public LevelId targetLevel;
        public SpawnPointId targetSpawn;

        //optional
        public Transform targetPoint;

        public DirectionType direction = DirectionType.Up;
        public string alreadyInPlace = "You are already there.";

        public ClimbInfo(JsonObject json = null) {
            if (json != null) {
                FromJson(json);
            }
        }

        /// <summary>
        /// Returns -1 when no target point is set, so such an entry compares as nearer than any
        /// real distance.
        /// </summary>
        public float PlayerDistance {
            get {
                if (targetPoint) {
                    return Vector3.Distance(Global.Hero.transform.position, targetPoint.position);
                } else {
                    return -1;
                }
            }
        }

        public void FromJson(JsonObject json) {
            direction = json.GetStringValue("DIRECTION").ToEnum<DirectionType>();
            targetLevel = json.GetStringValue("TARGET_LEVEL").ToEnum<LevelId>();
            targetSpawn = json.GetStringValue("TARGET_SPAWN").ToEnum<SpawnPointId>();
            alreadyInPlace = json.GetStringValue("ALREADY_IN_PLACE");
        }

        public JsonObject ToJson() {
            return new JsonObject();
        }
    }
}
