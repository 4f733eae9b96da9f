/*
 * Keeps one GameObject per screen and shows or hides each by SetActive; only the victory screen
 * goes through a VictoryGUICtrl built in Awake. Awake also publishes the component as instance,
 * keeps it across scene loads, and installs UpdateTimer as LevelController's static timer
 * callback, so whatever that callback receives is written to the label. Every field must be
 * assigned before Awake runs, since the controller is built from victoryGUI there.
 */
using UnityEngine;

/// <summary>
/// Shows and hides the game's screens; kept across scene loads. Joins the victory screen to its
/// controller and the level timer to the gameplay screen's label.
/// </summary>
public class GUIModule : MonoBehaviour
{
    public static GUIModule instance;

    public GameObject loadingGUI;
    public GameObject fullScreenADGUI;
    public GameObject gameplayGUI;
    public GameObject gameoverGUI;
    public GameObject gameWinGUI;
    public GameObject levelSelectionGUI;
    public GameObject startGameGUI;
    public VictoryGUI victoryGUI;
    public UILabel timerLabel;

    private VictoryGUICtrl victoryGUICtrl;

    void Awake()
    {
        instance = this;
        // Passing the component keeps its GameObject, and with it the screens beneath, across
        // scene loads.
        DontDestroyOnLoad(this);
        victoryGUICtrl = new VictoryGUICtrl(victoryGUI);
        LevelController.updateTimer = UpdateTimer;
    }

    private void UpdateTimer(int secondsLeft)
    {
        timerLabel.text = secondsLeft.ToString();
    }

    public void ShowLoadingGUI()
    {
        loadingGUI.SetActive(true);
    }

    public void HideLoadingGUI()
    {
        loadingGUI.SetActive(false);
    }

    public void ShowFullScreenADGUI()
    {
        fullScreenADGUI.SetActive(true);
    }

    public void ShowGameplayGUI()
    {
        gameplayGUI.SetActive(true);
    }

    public void HideGameplayGUI()
    {
        gameplayGUI.SetActive(false);
    }

    public void ShowGameoverGUI()
    {
        gameoverGUI.SetActive(true);
    }

    public void ShowGameWinGUI()
    {
        gameWinGUI.SetActive(true);
    }

    public void ShowLevelSelectionGUI()
    {
        levelSelectionGUI.SetActive(true);
    }

    public void ShowStartGameGUI()
    {
        startGameGUI.SetActive(true);
    }

    public void ShowVictoryGUI()
    {
        victoryGUICtrl.ShowGUI();
    }

    public void HideVictoryGUI()
    {
        victoryGUICtrl.HideGUI();
    }
}
