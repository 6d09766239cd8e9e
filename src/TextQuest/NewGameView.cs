/*
 * Step-by-step new-game dialogue that asks for name, difficulty, handedness, favourite colour and
 * a joke "hero" question, then shows the start prompt. It saves the answers to the Session and
 * loads the starting level. The current step is held in bool flags, one step flag at a time, with
 * confirming marking a pending Y/N for the name and for Sierra difficulty. OnSubmit parses the
 * answer for the current step, Proceed moves forward, and Previous moves back one step. infoLabel
 * collects a summary of the answers so far: Proceed appends to it, and Previous rebuilds it from
 * the summary properties.
 */
namespace FendaTo.TextQuest
{
	using FendaTo.Common;

	public class NewGameView : TextQuestView
	{
		public string setNameText = "Please enter your name.";
		public string[] nameConfirmText = new string[0];
		public string setDifficultyText = "Please select the game's difficulty:\n<color=#FFEE00>Normal (N)</color>, or <color=#FF0000>Sierra (S)</color>.";
		public string setHandednessText = "Are you right or left handed? (R/L)";
		public string setColorText = "What is your favorite color? (<color=#FF0000>R</color>/<color=#FF7800>O</color>/<color=#FFEE00>Y</color>/<color=#00C90D>G</color>/<color=#1533AE>B</color>/<color=#5C0DAD>V</color>)";
		public string startGameText = "Eveything's set, NAME. Are you ready to start? (Y/N)\n[Y] - Start the game\n[N] - Return to the main menu.";

		public TMPro.TextMeshProUGUI infoLabel;

		private string playerName = "Player Name";
		private GameDifficulty gameDifficulty = GameDifficulty.Normal;
		private bool rightHanded = true;
		private TextColors favoriteColor = TextColors.Red;

		private bool settingName;
		private bool settingDifficulty;
		private bool settingHandedness;
		private bool settingColor;
		private bool isHero;
		private bool showControls;
		private bool readyToStart;
		private bool confirming;

		public LevelId startLevel;
		public SpawnPointId startSpawn;

    /// <summary>
    /// Every assignment wraps the whole text in the default colour span, so setting an empty string
    /// leaves only the tags.
    /// </summary>
    private string InfoText { set => infoLabel.text = GlobalVariables.ColorCheck(TextColors.Default, true) + value + "</color>"; }

    private string PlayerNameText => $">Name: {playerName}\n\n";
    private string DifficultyText => $">Difficulty: {gameDifficulty.ToString()}\n\n";
    private string HandednessText => $">Handedness: {(rightHanded ? "Right" : "Left")}\n\n";
    private string FavoriteColorText => $">Favorite Color: {GlobalVariables.ColorCheck(favoriteColor, true) + favoriteColor + "</color>"}\n\n";
    private string HeroText => $">Is a Hero: Maybe one day...";

		public override void Open(bool closeOthers = true)
		{
			if (!IsOpen)
      {
				base.Open(closeOthers);
				ResetValues();
				// ResetValues clears every step flag, so the first step is turned on only after it
				// runs.
				settingName = true;
				OutputText = setNameText;
			}
		}

		public override void Close()
		{
			if (IsOpen)
      {
				ResetValues();
				base.Close();
			}
		}

		public override void OnSubmit()
		{
			// At this step any submission, even empty, starts the game.
			if (readyToStart)
			{
				StartGame();
				return;
			}
			

			var val = input.text;
			if (!string.IsNullOrEmpty(val))
			{
				val = val.Trim();
				switch (val.ToLower())
				{
					// "b" and "back" go back except while choosing a colour, where "b" means blue;
					// "q" and "quit" go back at every step.
					case ("b" or "back") when settingColor == false:
					case "q":
					case "quit":
						Previous();
						break;
					default:
					{
						if (settingName && !confirming)
						{
							// Any non-empty trimmed text becomes the name, including words like
							// "yes".
							playerName = val;
							Proceed();
						}
						else if (settingDifficulty && !confirming)
						{
							switch (val.ToLower())
							{
								case "n":
								case "normal":
									gameDifficulty = GameDifficulty.Normal;
									Proceed();
									break;
								case "s":
								case "sierra":
								case "hard":
									gameDifficulty = GameDifficulty.Sierra;
									Proceed();
									break;
							}
						}
						else if (settingHandedness)
						{
							switch (val.ToLower())
							{
								case "r":
								case "right":
									rightHanded = true;
									Proceed();
									break;
								case "l":
								case "left":
									rightHanded = false;
									Proceed();
									break;
							}
						}
						else if (settingColor)
						{
							switch (val.ToLower())
							{
								case "r":
								case "red":
									favoriteColor = TextColors.Red;
									Proceed();
									break;
								case "o":
								case "orange":
									favoriteColor = TextColors.Orange;
									Proceed();
									break;
								case "y":
								case "yellow":
									favoriteColor = TextColors.Yellow;
									Proceed();
									break;
								case "g":
								case "green":
									favoriteColor = TextColors.Green;
									Proceed();
									break;
								case "b":
								case "blue":
									favoriteColor = TextColors.Blue;
									Proceed();
									break;
								case "v":
								case "violet":
								case "p":
								case "purple":
									favoriteColor = TextColors.Violet;
									Proceed();
									break;
							}
						}
						else if (isHero || showControls || confirming)
						{
							switch (val.ToLower())
							{
								case "y":
								case "yes":
									Proceed();
									break;
								case "n":
								case "no":
									// At the start prompt, "n" returns to the main menu and skips
									// the reselect below; at the hero step, "n" does nothing,
									// which leaves only yes or maybe.
									if (showControls)
									{
										UI.Open<MainView>();
										return;
									}
									else if (isHero == false)
									{
										Previous();
									}
									break;
								case "m":
								case "maybe":
									Proceed();
									break;
							}
						}	
						break;			
					}
				}
			}

			StartCoroutine(SelectDelay(true));
		}

		private void Proceed()
		{
			// If nameConfirmText has entries, one is chosen at random with NAME replaced by the
			// player's name; otherwise the built-in question is used.
			if (settingName && !confirming)
			{
				OutputText = nameConfirmText.Length > 0 ? nameConfirmText[UnityEngine.Random.Range(0, nameConfirmText.Length)].Replace("NAME", playerName) : $"So, your name is {playerName} then? (Y/N)";
				confirming = true;
			}
			else if (settingName && confirming)
			{
				InfoText = infoLabel.text + PlayerNameText;
				settingName = false;
				confirming = false;
				settingDifficulty = true;
				OutputText = setDifficultyText;
			}
			else if (settingDifficulty && !confirming)
			{
				// Normal moves on at once, while Sierra sets confirming and waits for a Y/N
				// handled by the next branch.
				if (gameDifficulty == GameDifficulty.Normal)
				{
					settingDifficulty = false;
					InfoText = infoLabel.text + DifficultyText;
					settingHandedness = true;
					OutputText = setHandednessText;
				}
				else
				{
					confirming = true;
					OutputText = "<color=red>Warning!</color> Sierra mode is very difficult. You can even lose or break items needed to progress, making the game unwinnable. Are you sure you'd like to continue? (Y/N)";
				}
			}
			else if (settingDifficulty && confirming)
			{
				settingDifficulty = false;
				confirming = false;
				InfoText = infoLabel.text + DifficultyText;
				settingHandedness = true;
				OutputText = setHandednessText;
			}
			else if (settingHandedness)
			{
				settingHandedness = false;
				InfoText = infoLabel.text + HandednessText;
				settingColor = true;
				OutputText = setColorText;
			}
			else if (settingColor)
			{
				settingColor = false;
				InfoText = infoLabel.text + FavoriteColorText;
				isHero = true;
				OutputText = "Are you a hero? (Y/Y)";
			}
			else if (isHero)
			{
				isHero = false;
				showControls = true;
				InfoText = infoLabel.text + HeroText;
				// HELPKEY is replaced by the key bound to Options.OpenHelp in brackets, for
				// example "[F1]" if that is the binding.
				OutputText = startGameText.Replace("NAME", playerName).Replace("HELPKEY", $"[{Options.OpenHelp.ToString()}]");
			}
			else if (showControls)
			{
				showControls = false;
				readyToStart = true;

				// The session is written before ResetValues, which empties playerName and the
				// other answers that CreateSaveFile reads.
				CreateSaveFile();
				ResetValues();

				TextQuestSceneLoader.LoadScene(startLevel, startSpawn);
				Close();
			}
			else if (readyToStart)
			{
				StartGame();
			}
		}
		
		

		private void Previous()
		{
			// Backing out of the unconfirmed name step leaves this view for the main menu.
			if (settingName && confirming == false)
			{
				UI.Open<MainView>();
			}
			else if (settingName && confirming)
			{
				confirming = false;
				playerName = string.Empty;
				InfoText = string.Empty;
				OutputText = setNameText;
			}
			else if (settingDifficulty && confirming == false)
			{
				settingName = true;
				confirming = true;
				settingDifficulty = false;
				InfoText = string.Empty;
				OutputText = nameConfirmText.Length > 0 ? nameConfirmText[UnityEngine.Random.Range(0, nameConfirmText.Length)].Replace("NAME", playerName) : $"So, your name is {playerName} then? (Y/N)";
			}
			else if (settingDifficulty && confirming)
			{
				confirming = false;
				// Declining Sierra keeps the name summary and asks for the difficulty again.
				InfoText = PlayerNameText;
				OutputText = setDifficultyText;
			}
			else if (settingHandedness)
			{
				settingDifficulty = true;
				settingHandedness = false;
				InfoText = PlayerNameText;
				OutputText = setDifficultyText;
			}
			else if (settingColor)
			{
				settingHandedness = true;
				settingColor = false;
				InfoText = PlayerNameText + DifficultyText;
				OutputText = setHandednessText;
			}
			else if (isHero)
			{
				settingColor = true;
				isHero = false;
				InfoText = PlayerNameText + DifficultyText + HandednessText;
				OutputText = setColorText;
			}
			else if (showControls)
			{
				isHero = true;
				showControls = false;
				InfoText = PlayerNameText + DifficultyText + HandednessText + FavoriteColorText;
				OutputText = "Are you a hero? (Y/Y)";
			}
			else if (readyToStart)
			{
				showControls = true;
				readyToStart = false;
				InfoText = PlayerNameText + DifficultyText + HandednessText + FavoriteColorText + HeroText;
				OutputText = startGameText.Replace("NAME", playerName).Replace("HELPKEY", $"[{Options.OpenHelp.ToString()}]");
			}
		}

		private void CreateSaveFile()
		{
			// The old session, inventory and HUD effect overlay are cleared first so nothing from
			// a previous game carries into the new one.
			Session.ClearSession();
			Global.Get<Inventory>().ClearInventory();
			UI.Get<HUDView>().HideEffectOverlay();

			Session.SetSessionString("name", playerName);
			// Difficulty and colour are stored as their enum names, for example "Sierra" and
			// "Violet".
			Session.SetSessionString("difficulty", gameDifficulty.ToString());
			Session.SetSessionBool("right-handed", rightHanded);
			Session.SetSessionString("favorite-color", favoriteColor.ToString());
		}

		private void StartGame()
		{
			CreateSaveFile();
			ResetValues();
			
			TextQuestSceneLoader.LoadScene(startLevel, startSpawn);
			Close();
		}

		/// <summary>
		/// Also empties the input box and both text areas, so a reopened view starts blank.
		/// </summary>
		private void ResetValues()
		{
			input.text = string.Empty;
			settingName = false;
			settingDifficulty = false;
			settingHandedness = false;
			settingColor = false;
			isHero = false;
			showControls = false;
			readyToStart = false;
			confirming = false;
			InfoText = string.Empty;
			OutputText = string.Empty;
			playerName = string.Empty;
		}
	}
}
