/*
 * An abstract base for selectable option controls that holds an OptionId and a label. Subclasses
 * provide OnDeselect and SelectControl. ButtonSelection passes Unity button clicks on to its
 * OnButtonClicked delegate, and its SelectControl does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ControlSelection : MonoBehaviour
{
    public OptionId id;
    public Text label;

    public delegate void DeselectEvent(ControlSelection selection);

    public abstract event DeselectEvent OnDeselect;
    public abstract void SelectControl();
}

namespace FendaTo.TextQuest
{
    public class ButtonSelection : ControlSelection
    {
        public Button button;
        public Text buttonValueLabel;

        public delegate void ButtonEvent(ButtonSelection selection);

        /// <summary>
        /// A public delegate field rather than an event, so outside code can replace it. It starts
        /// as a no-op, so invoking it needs no null check until someone assigns null.
        /// </summary>
        public ButtonEvent OnButtonClicked = (a) => { };

        public override event DeselectEvent OnDeselect = (a) => { };

        public override void SelectControl()
        {
        }

        private void ButtonClicked()
        {
            OnButtonClicked(this);
        }

        private void Awake()
        {
            button.onClick.AddListener(ButtonClicked);
        }
    }
}
