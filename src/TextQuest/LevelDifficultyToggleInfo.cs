/*
 * Serializable record pairing a target object with two TextAsset choices.
 */
using UnityEngine;

namespace FendaTo.TextQuest {
[System.Serializable]
public class LevelDifficultyToggleInfo {

    public InteractiveObject targetObject;
    public TextAsset normal;
    public TextAsset sierra;
}
}
