// Plain stand-in for the TMProExtension helpers (focus helpers for TextMeshPro input fields),
// written like FendaTo.Common.UguiExtensions.SelectField does it for InputField.
using TMPro;
using UnityEngine.EventSystems;

namespace TMProExtension
{
	public static class TMP_InputFieldExtensions
	{
		/// <summary>Selects the field in the EventSystem and activates it so it takes typed text.</summary>
		public static void SelectField(this TMP_InputField inputField)
		{
			EventSystem.current.SetSelectedGameObject(inputField.gameObject, null);
			inputField.ActivateInputField();
		}

		/// <summary>Ends editing and clears the EventSystem selection if it is this field.</summary>
		public static void DeselectField(this TMP_InputField inputField)
		{
			inputField.DeactivateInputField();
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == inputField.gameObject)
				EventSystem.current.SetSelectedGameObject(null);
		}
	}
}
