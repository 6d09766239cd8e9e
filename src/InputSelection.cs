/*
 * A text-field control that, once selected, polls each frame for the Return key while the field
 * has focus, then clamps the typed number into minValue..maxValue, writes it back as a whole
 * number and raises OnInputValueChanged. Whether or not anything was submitted, OnDeselect fires
 * once the polling coroutine ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using FendaTo.Common;

public class InputSelection : ControlSelection
{
    public InputField input;
    public float minValue = 0;
    public float maxValue = 100;

    public delegate void InputEvent(InputSelection control, float value);

    public event InputEvent OnInputValueChanged = (a, b) => { };

    public override event DeselectEvent OnDeselect = (a) => { };

    private bool IsFocused
    {
        get { return input.isFocused; }
    }

    public override void SelectControl()
    {
        input.Select();
        StartCoroutine(WaitForSubmit());
    }

    private void OnInputSubmit()
    {
        // For example, with the default range of 0 to 100, a typed 150 becomes 100 and 42.6 is
        // shown as "43" by the "0" format, while the unrounded clamped float is what listeners
        // receive.
        float value = Mathf.Clamp(input.text.ToFloat(), minValue, maxValue);
        input.text = value.ToString("0");
        OnInputValueChanged(this, value);
    }

    private IEnumerator WaitForSubmit()
    {
        // Skips the frame in which Select was called before polling focus.
        yield return null;
        while (IsFocused)
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                Debug.Log("IN");
                OnInputSubmit();
                break;
            }

            yield return null;
        }

        // Also submits when Return was pressed on the same frame that focus was lost, which the
        // loop above no longer sees.
        if (!IsFocused && Input.GetKeyDown(KeyCode.Return))
        {
            Debug.Log("OUT");
            OnInputSubmit();
        }

        OnDeselect(this);
    }
}
