/*
 * Three serializable records each pair an OptionId and a string key with one value: a KeyCode for
 * a key binding, a bool for a toggle, or a float for a numeric setting. Each constructor copies
 * its three arguments into the public fields, and key starts as an empty string when no
 * constructor sets it.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity store these in inspector fields and lists, which uses the public fields
/// rather than the constructor.
/// </summary>
[System.Serializable]
public class KeyBinding
{
    public OptionId id;
    public string key = string.Empty;
    public KeyCode keyCode;

    public KeyBinding(OptionId controlId, string keyValue, KeyCode keyCode)
    {
        this.id = controlId;
        this.key = keyValue;
        this.keyCode = keyCode;
    }
}

[System.Serializable]
public class ToggleSetting
{
    public OptionId id;
    public string key = string.Empty;
    public bool value;

    public ToggleSetting(OptionId controlId, string keyValue, bool boolValue)
    {
        this.id = controlId;
        this.key = keyValue;
        this.value = boolValue;
    }
}

[System.Serializable]
public class FloatSetting
{
    public OptionId id;
    public string key = string.Empty;
    public float value;

    public FloatSetting(OptionId controlId, string keyValue, float floatValue)
    {
        this.id = controlId;
        this.key = keyValue;
        this.value = floatValue;
    }
}
