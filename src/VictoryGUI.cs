/*
 * Victory screen view whose button handlers forward to a VictoryGUICtrl stored by Init, so Init
 * must run before any handler or UpdateGUI; ShowStars replays the star scale tweens.
 */
using UnityEngine;

public class VictoryGUI : MonoBehaviour
{
    public TweenScale[] ActiveStarsTweeners;
    public GameObject NextLevelButton;

    private VictoryGUICtrl controller;

    public void Init(VictoryGUICtrl ctrl)
    {
        controller = ctrl;
    }

    public void RestartButtonPressed()
    {
        controller.RestartButtonPressed();
    }

    public void NextLevelButtonPressed()
    {
        controller.NextLevelButtonPressed();
    }

    public void LevelSelectButtonPressed()
    {
        controller.LevelSelectButtonPressed();
    }

    public void MenuButtonPressed()
    {
        controller.MenuButtonPressed();
    }

    public void ShowStars(int starsCount)
    {
	    GameObject.Instantiate(Resources.Load("housead"));

        foreach(TweenScale star in ActiveStarsTweeners)
        {
            star.ResetToBeginning();
        }

        // Every tween was rewound above, so only the first starsCount stars play; the break caps
        // counts past the array, so 5 stars with 3 tweeners plays 3.
        for(int i = 0; i < starsCount; ++i)
        {
            if(i >= ActiveStarsTweeners.Length)
            {
                break;
            }
            ActiveStarsTweeners[i].PlayForward();
        }
    }

    internal void UpdateGUI()
    {
        NextLevelButton.SetActive(controller.hasNextLevel);
    }
}
