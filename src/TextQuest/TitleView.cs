using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;
using TMPro;
using TMProExtension;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// The main view displayed at the start of the game. 
	/// </summary>
	public class TitleView : GameView
	{
		// Properties ---------------------------------------------------------------------------------------------------

		public GameObject titleLabel;
		public GameObject unlockedTitleLabel;
		public RectTransform defaultInputPos;
		public RectTransform unlockedInputPos;
		public TextMeshProUGUI copyrightLabel;
		public Image unlockedTitleImage;
		public TMP_InputField input;
		public DataId gameClearedId;

		// Methods ------------------------------------------------------------------------------------------------------

		public override void Open(bool closeOthers = true)
		{
			// Setup runs only when the view is closed, so an open title screen is left as it is.
			if (IsOpen == false)
			{
				bool gameCleared = GameUnlocks.GameCleared;
				if (gameCleared)
				{
					titleLabel.gameObject.SetActive(false);
					input.transform.position = unlockedInputPos.position;
					unlockedTitleLabel.gameObject.SetActive(true);
					unlockedTitleImage.gameObject.SetActive(true);
				}
				else
				{
					titleLabel.gameObject.SetActive(true);
					input.transform.position = defaultInputPos.position;
					unlockedTitleLabel.gameObject.SetActive(false);
					unlockedTitleImage.gameObject.SetActive(false);
				}

				input.text = "Type Start";

				// Replaces the DEFAULT marker with an opening colour tag from ColorCheck, and END
				// with a closing </color>.
				copyrightLabel.text = copyrightLabel.text.Replace("DEFAULT", GlobalVariables.ColorCheck(TextColors.Default));
				copyrightLabel.text = copyrightLabel.text.Replace("END", "</color>");
				copyrightLabel.canvasRenderer.SetAlpha(.25f);

				// Layout and text are set before base.Open, so the view appears already arranged.
				base.Open(closeOthers);
				input.SelectField();
			}
		}

		public void OnSubmit(string value)
		{
			// Reads input.text rather than the value argument; Update passes that same text
			// anyway.
			switch (input.text.ToLower())
			{
				case "start":
				{
					input.text = string.Empty;
					UI.Open<MainView>();
					break;
				}
				case "quit":
				{
					Application.Quit();
					break;
				}
				default:
				{
					input.text = string.Empty;
					// Any other text clears the field and hands off to MainView's OpenFail.
					UI.Get<MainView>().OpenFail();
					break;
				}
			}
		}

		/// <summary>
		/// Clears and focuses the field, then after one frame writes back only the keys captured
		/// when it started. For example, if the field holds "sta" and "r" is pressed while
		/// unfocused, the field ends up as "r".
		/// </summary>
		IEnumerator SelectDelay(string _input)
		{
			input.text = string.Empty;
			input.SelectField();

			yield return null;
			input.text = _input;
		}

		// Unity --------------------------------------------------------------------------------------------------------

		void Awake()
		{

		}

		void Update()
		{
			if (IsOpen)
			{
				//Start coroutine to move string to input without starting/resetting typing effect
				if (!input.isFocused && Input.anyKey && 
					!Input.GetKey(KeyCode.Return))
				{
					StartCoroutine(SelectDelay(Input.inputString));//Have this delay frame by frame, in case they hold down a key 
						//and prevents random text from going in there.
				}
				// Return is excluded from forwarding above, so it only submits and never reaches
				// the field as text.
				if (Input.GetKeyDown(KeyCode.Return))
				{
					OnSubmit(input.text);
				}
			}
		}
	}
}
