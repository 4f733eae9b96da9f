/*
 * Binds itself to the view on construction; ShowGUI activates the view, refreshes next-level state
 * and shows earned stars, while each button handler hides this screen before opening another.
 */
using UnityEngine;

public class VictoryGUICtrl
{
    private VictoryGUI m_view;

    public bool hasNextLevel = true;

    public VictoryGUICtrl(VictoryGUI view)
    {
        m_view = view;
        view.Init(this);
    }

    public void ShowGUI()
    {
        SoundFactory.instance.PlaySound("sound_Victory");
        
        m_view.gameObject.SetActive(true);
        UpdateGUI();

        m_view.ShowStars(LevelManager.instance.CalculateStars());
    }

    public void HideGUI()
    {
        m_view.gameObject.SetActive(false);
    }

    public void UpdateGUI()
    {
        // Set before m_view.UpdateGUI reads it, so the next-level button reflects the current
        // level.
        hasNextLevel = LevelManager.instance.HaveNextLevel();
        m_view.UpdateGUI();
    }

    public void RestartButtonPressed()
    {
        GUIModule.instance.HideVictoryGUI();
        GUIModule.instance.ShowLoadingGUI();
        LevelManager.instance.ReloadLevel();

    }
    public void NextLevelButtonPressed()
    {
        GUIModule.instance.HideVictoryGUI();
        GUIModule.instance.ShowLoadingGUI();
        // Loads the level numbered one past the current one; the button is hidden when
        // hasNextLevel is false.
        LevelManager.instance.LoadLevel(LevelManager.instance.currentLevel.levelNumber + 1);
    }
    
    public void LevelSelectButtonPressed()
    {
        GUIModule.instance.HideVictoryGUI();
        GUIModule.instance.ShowLevelSelectionGUI();
    }

    internal void MenuButtonPressed()
    {
        GUIModule.instance.HideVictoryGUI();
        GUIModule.instance.ShowStartGameGUI();
    }
}
