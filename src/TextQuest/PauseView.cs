/*
 * A pause menu that accepts both button clicks and typed commands and routes them to the same
 * resume, save, load, options and quit handlers. Quitting is a two-step dialogue held in two
 * flags: isQuiting is set when the player is asked to confirm, and isSaving when asked whether to
 * save first. Typed y, n and q, or further quit clicks, move the dialogue on, and Close clears
 * both flags. Escape closes the menu, but not during the first 0.2 seconds after it opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FendaTo.Common;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
	public class PauseView : TextQuestView
	{
		// Properties ---------------------------------------------------------------------------------------------------

		public EventButton resumeButton;
		public EventButton saveButton;
		public EventButton loadButton;
		public EventButton optionsButton;
		public EventButton quitButton;

		public string resumeHint = "Resume playing Text Quest.";
		public string saveHint = "Save your progress.";
		public string loadHint = "Load a previous save file.";
		public string optionsHint = "Adjust options.";
		public string quitHint = "Quit the game.";

		/// <summary>
		/// True for 0.2 seconds after Open. Update ignores Escape while it is set.
		/// </summary>
		private bool isOpening;
		/// <summary>
		/// Set once the confirmation prompt is shown. Cleared by Close, or by answering no before
		/// the save prompt.
		/// </summary>
		private bool isQuiting;
		/// <summary>
		/// Set once the save-before-quit prompt is shown. Together with isQuiting it decides
		/// whether y saves and whether q or n quits.
		/// </summary>
		private bool isSaving;

		// Methods ------------------------------------------------------------------------------------------------------

		public override void Open(bool closeOthers = true)
		{
			// Setup runs only when the menu is closed, so an open menu keeps its text and does not
			// restart the Escape delay.
			if (IsOpen == false)
			{
				base.Open(closeOthers);

				input.text = String.Empty;
				OutputText = String.Empty;

				input.Select();

				StartCoroutine(OpenDelay());
			}
		}

		public override void Close()
		{
			base.Close();
			isQuiting = false;
			isSaving = false;
		}

		public override void OnSubmit()
		{
			// Input is lowercased first, so "Resume" and "RESUME" both match.
			switch (input.text.ToLower())
			{
				case "continue":
				case "exit":
				case "r":
				case "resume":
				{
					OnResumeClick();
					break;
				}
				case "s":
				case "save":
				case "save game":
				{
					// Typing save while the save prompt is shown saves and then quits; otherwise
					// it only saves. This depends on the label still containing this exact prompt
					// text.
					if (outputLabel.text.Contains("Save Game? Y/N"))
					{
						SaveGame(true);
					}
					else
					{
						OnSaveClick();
					}
					break;
				}
				case "l":
				case "load":
				{
					OnLoadClick();
					break;
				}
				case "o":
				case "options":
				{
					OnOptionsClick();
					break;
				}
				case "q":
				case "quit":
				{
					// With both flags set, q quits without saving. After only the confirmation, q
					// acts as yes and moves on to the save prompt. Otherwise q starts the
					// confirmation.
					if (isQuiting && isSaving)
					{
						QuitGame();
					}
					else if (isQuiting)
					{
						// Jumps to the yes branch, which shows the save prompt here because
						// isSaving is still false.
						goto case "y";
					}
					else
					{
						OnQuitClick();
					}
					break;
				}
				case "y":
				case "yes":
				{
					// Outside the quit dialogue, y does nothing.
					if (isQuiting && isSaving == false)
					{
						OutputText = "Save Game? Y/N";
						isSaving = true;
					}
					else if (isQuiting && isSaving == true)
					{
						SaveGame(true);
					}
					break;
				}
				case "n":
				case "no":
				{
					// At the save prompt, no quits without saving; before that, it cancels the
					// dialogue and clears the text.
					if (isSaving)
					{
						QuitGame();
					}
					else
					{
						OutputText = string.Empty;
						isQuiting = false;
						isSaving = false;
					}
					break;
				}
				default:
				{
					OutputText = String.Empty;
					break;
				}
			}

			StartCoroutine(SelectDelay(true));
		}

		private IEnumerator OpenDelay()
		{
			isOpening = true;
			yield return new WaitForSeconds(0.2f);
			isOpening = false;
		}

		/// <summary>
		/// Shows a green Saved message and saves the session. With quitAfter it then closes the
		/// menu and returns to the main menu.
		/// </summary>
		private void SaveGame(bool quitAfter = false)
		{
			OutputText = GlobalVariables.ColorCheck(TextColors.Green) + "Saved...</color>";
			Session.SaveSession(true);
			if (quitAfter)
			{
				QuitGame();
			}
		}

		/// <summary>
		/// Closes first, which resets the quit flags, then recycles the hero object and loads
		/// MainMenu with no spawn point.
		/// </summary>
		private void QuitGame()
		{
			Close();
			PoolManager.Recycle(Global.Hero.gameObject);
			TextQuestSceneLoader.LoadScene(LevelId.MainMenu, SpawnPointId.None);
		}

		// Events -------------------------------------------------------------------------------------------------------

		void OnResumeClick()
		{
			Close();
		}
		void OnResumeHover()
		{
			OutputText = resumeHint;
		}

		void OnSaveClick()
		{
			SaveGame();
		}
		void OnSaveHover()
		{
			OutputText = saveHint;
		}

		void OnLoadClick()
		{
			UI.Open<LoadGameView>();
		}
		void OnLoadHover()
		{
			OutputText = loadHint;
		}

		void OnOptionsClick()
		{
			UI.Open<OptionsView>();
		}
		void OnOptionsHover()
		{
			OutputText = optionsHint;
		}

		/// <summary>
		/// Clicking runs the same steps as typing: the first click asks for confirmation, the
		/// second shows the save prompt, and the third quits without saving.
		/// </summary>
		void OnQuitClick()
		{
			if (isQuiting && !isSaving)
			{
				OutputText = "Save Game? Y/N";
				isSaving = true;
			}
			else if (isSaving)
			{
				QuitGame();
			}
			else
			{
				OutputText = GlobalVariables.ColorCheck(TextColors.Red) + "Are you sure? Y/N</color>";
				isQuiting = true;
			}
		}
		void OnQuitHover()
		{
			OutputText = quitHint;
		}

		/// <summary>
		/// Leaves a pending confirmation or save prompt on screen when the pointer leaves a button.
		/// </summary>
		void OnHoverExit()
		{
			if (!isSaving && !isQuiting)
			{
				OutputText = string.Empty;
			}
		}

		/// <summary>
		/// Each button gets its own click and hover-enter handlers and the shared hover-exit
		/// handler.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			//Resume
			resumeButton.onClick.AddListener(OnResumeClick);
			resumeButton.onHoverEnter.AddListener(OnResumeHover);
			resumeButton.onHoverExit.AddListener(OnHoverExit);

			//Save
			saveButton.onClick.AddListener(OnSaveClick);
			saveButton.onHoverEnter.AddListener(OnSaveHover);
			saveButton.onHoverExit.AddListener(OnHoverExit);

			//Load
			loadButton.onClick.AddListener(OnLoadClick);
			loadButton.onHoverEnter.AddListener(OnLoadHover);
			loadButton.onHoverExit.AddListener(OnHoverExit);

			//Options
			optionsButton.onClick.AddListener(OnOptionsClick);
			optionsButton.onHoverEnter.AddListener(OnOptionsHover);
			optionsButton.onHoverExit.AddListener(OnHoverExit);

			//Quit
			quitButton.onClick.AddListener(OnQuitClick);
			quitButton.onHoverEnter.AddListener(OnQuitHover);
			quitButton.onHoverExit.AddListener(OnHoverExit);
		}

		void Update()
		{
			// Escape closes the menu, except during the 0.2-second window after opening.
			if (IsOpen && Input.GetKeyDown(KeyCode.Escape) && isOpening == false)
			{
				Close();
			}
		}
	}
}
