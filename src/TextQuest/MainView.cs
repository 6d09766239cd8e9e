/*
 * Title-menu view that accepts both button clicks and typed commands, and routes each to the same
 * handlers that open the other views. Open enables or greys out Continue and Load depending on
 * whether any save files exist. OnSubmit matches the lower-cased input against short and long
 * command words. Two flags make it a small state machine: isQuitting makes the next "y" or "n"
 * answer a quit prompt, and failedStart makes "start" take a special path after OpenFail. Continue
 * loads the newest save and either reuses the already-loaded level or loads the save's scene.
 */
using FendaTo.Common;

namespace FendaTo.TextQuest
{
  public class MainView : TextQuestView
  {
    public UnityEngine.UI.Button continueButton;
    public UnityEngine.UI.Button loadButton;
    public UnityEngine.UI.Button newGameButton;
    public UnityEngine.UI.Button optionsButton;
    public UnityEngine.UI.Button extrasButton;
    public UnityEngine.UI.Button quitButton;

    public ProcMatBuilder preloadedMaterials;

    private bool isQuitting;
    private bool failedStart;

    public override void Open(bool closeOthers = true)
    {
      // All of the setup runs only on the first Open, so opening an already-open menu keeps its
      // current output text.
      if (!IsOpen)
      {
        base.Open(closeOthers);
        OutputText = string.Empty;

        // With zero saves, both buttons are disabled and their labels turn grey; typed "c" or "l"
        // still reach the handlers, which print "No save data found."
        if (SessionUtility.SaveFiles.Count > 0)
        {
          continueButton.interactable = true;
          loadButton.interactable = true;
          continueButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = UnityEngine.Color.white;
          loadButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = UnityEngine.Color.white;
        }
        else
        {
          continueButton.interactable = false;
          loadButton.interactable = false;
          continueButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = UnityEngine.Color.grey;
          loadButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = UnityEngine.Color.grey;
        }
      }
    }
    
    public void OpenFail()
    {
      // Open clears OutputText, so the error message must be set after it and not before.
      Open();
      failedStart = true;
      // Show error text for failed start
      OutputText = GlobalVariables.ColorCheck(TextColors.DarkRed, true) + "That's not how you spell 'Start'!</color>";
    }

    public override void OnSubmit()
    {
      if (string.IsNullOrEmpty(input.text))
      {
        return;
      }
      
      var text = input.text;
      // Only the lower-cased input is compared, so "QUIT" and "quit" match the same case, and no
      // trimming is done.
      switch(text.ToLower())
      {
        case "c":
        case "continue":
          OnContinueClicked();
          break;
        case "new":
        case "new game":
        // While a quit prompt is pending, "n" skips this case and falls to the "n"/"no" case
        // below, which cancels quitting instead of starting a new game.
        case "n" when !isQuitting:
          OnNewGameClicked();
          break;
        case "l":
        case "load":
          OnLoadClicked();
          break;
        case "o":
        case "options":
          OnOptionsClicked();
          break;
        case "e":
        case "extra":
        case "extras":
          OnExtrasClicked();
          break;
        case "q":
        case "quit":
        case "exit":
          OutputText = GlobalVariables.ColorCheck(TextColors.Red, true) + "Are you sure? Y/N</color>";
          isQuitting = true;
          break;
        // Normally "start" acts like "new"; after OpenFail has set failedStart, the next "start"
        // takes the following case instead.
        case "start" when !failedStart:
          OnNewGameClicked();
          break;
        case "start":
          failedStart = false;
          UI.Open<NewGameView>();
          UI.Get<NewGameView>().infoLabel.text = 
            GlobalVariables.ColorCheck(TextColors.DarkGreen, true) + "There! That's how you spell 'Start'!\n\n</color>";
          break;
        case "y":
        case "yes":
          // "y" or "yes" does nothing unless a quit prompt is pending.
          if(isQuitting)
          {
            isQuitting = false;
            UnityEngine.Application.Quit();
          }
          break;
        case "n":
        case "no":
          OutputText = string.Empty;
          isQuitting = false;
          break;
        default:
          OutputText = string.Empty;
          break;
      }
      SelectInput();
    }

    private void OnContinueClicked()
    {
      // The Session load and the second read both use SessionUtility.ContinueSaveFile, so the
      // level and spawn match the loaded session.
      if (SessionUtility.SaveFiles.Count > 0)
      {
        Session.LoadSession(SessionUtility.ContinueSaveFile);
        // The save is read a second time for level and spawn, loaded when the menu's level is another.
        var json = JsonParser.Parse(FileManager.ReadEncryptedFile(SessionUtility.ContinueSaveFile)).GetObject("session");
        var level = json.GetStringValue("level").ToEnum<LevelId>();
        var spawn = json.GetStringValue("spawn").ToEnum<SpawnPointId>();
        
        var lm = UnityEngine.Object.FindObjectOfType<LevelManager>();
        // The scene is reused only when a LevelManager exists and its id equals the saved level;
        // otherwise the saved level and spawn go to TextQuestSceneLoader.
        if (lm != null && lm.id == level)
        {
          var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
          // The active scene is unloaded before LevelManager is told loading is done.
          UnityEngine.SceneManagement.SceneManager.UnloadScene(scene);
          lm.OnLevelLoadComplete(false);
        }
        else
        {
          TextQuestSceneLoader.LoadScene(level, spawn, false);
        }
        
        Close();
      }
      else
      {
        OutputText = "No save data found.";
      }
    }

    private void OnNewGameClicked()
    {
      UI.Open<NewGameView>();
    }

    private void OnLoadClicked()
    {
      if (SessionUtility.SaveFiles.Count > 0)
      {
        UI.Open<LoadGameView>();
      }
      else
      {
        OutputText = "No save data found.";
      }
    }

    private void OnOptionsClicked()
    {
      UI.Open<OptionsView>();
    }

    private void OnExtrasClicked()
    {
      UI.Open<ExtrasView>();
    }

    /// <summary>
    /// The quit button quits at once, while typed quit commands ask Y/N first.
    /// </summary>
    private void OnQuitClicked()
    {
      UnityEngine.Application.Quit();
    }

    protected override void Awake()
    {
      base.Awake();
      continueButton.onClick.AddListener(OnContinueClicked);
      loadButton.onClick.AddListener(OnLoadClicked);
      newGameButton.onClick.AddListener(OnNewGameClicked);
      optionsButton.onClick.AddListener(OnOptionsClicked);
      extrasButton.onClick.AddListener(OnExtrasClicked);
      quitButton.onClick.AddListener(OnQuitClicked);
    }
  }
}
