/*
 * Runs one level: on start it switches the GUI to gameplay, loads an ad, subscribes to the
 * collision detector's two car events and starts a countdown from the current level's time. The
 * first ending to happen wins: the car stopping in the zone, a collision with a world object, or
 * the countdown reaching zero. Each ending sets levelFinished, which turns the other endings into
 * no-ops, then unsubscribes and swaps the GUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate void UpdateTimer(int secondsLeft);

public class LevelController : MonoBehaviour 
{
	/// <summary>
	/// Step of the countdown in seconds; each tick subtracts this and then waits this long, so the
	/// timer listeners hear a new value twice a second.
	/// </summary>
	private float deltatime = .5f;
	/// <summary>
	/// Each tick calls this delegate directly, so a listener must be attached before the level
	/// starts.
	/// </summary>
	public static UpdateTimer updateTimer;
	private float secondsLeft;
	private bool levelFinished;

	void Start()
	{		
		GUIModule.instance.HideLoadingGUI();
		GUIModule.instance.ShowFullScreenADGUI();
		GUIModule.instance.ShowGameplayGUI();


		Debug.Log("show ads!");
		AdsHandler.Instance.LoadAd();

		//subscribe to player events
		Subscribe();
		secondsLeft = LevelManager.instance.currentLevel.levelTime;
		StartCoroutine(levelTimer());

	}

	private void Subscribe()
	{
		Framework.CarMechanics.CollisionDetector.instance.carStoppedInZone += onCarStoppedInZone;
		Framework.CarMechanics.CollisionDetector.instance.carCollidedWithWorldObject += onCarCollidedWithWorldObject;
	}

	private void Unsubscribe()
	{
		Framework.CarMechanics.CollisionDetector.instance.carStoppedInZone -= onCarStoppedInZone;
		Framework.CarMechanics.CollisionDetector.instance.carCollidedWithWorldObject -= onCarCollidedWithWorldObject;
	}

	private void onCarCollidedWithWorldObject ()
	{
		if(levelFinished)
			return;

		levelFinished = true;
		// Stopping the countdown first keeps it from later reporting an out-of-time game over.
		StopAllCoroutines();

		Unsubscribe();
		GUIModule.instance.HideGameplayGUI();
		GUIModule.instance.ShowGameoverGUI();
	}



	void onCarStoppedInZone()
	{
		if(levelFinished)
			return;

		levelFinished = true;
		StopAllCoroutines();

		Unsubscribe();

		// Stars are computed before the GUI changes. Whether a next level exists chooses between
		// the victory screen and the final win screen.
		int stars = LevelManager.instance.CalculateStars();

		GUIModule.instance.HideGameplayGUI();
		if(LevelManager.instance.HaveNextLevel() == true)
		{
			GUIModule.instance.ShowVictoryGUI();
		}
		else
		{
			GUIModule.instance.ShowGameWinGUI();
		}

		LevelManager.instance.SetupLevelStars(stars);
		LevelManager.instance.UnlockNextLevel();

	}
	IEnumerator levelTimer () 
	{
		while(secondsLeft > 0f)
		{

			secondsLeft -= deltatime;
			// With a 10 s level, the first tick sends RoundToInt(9.5), which is 10.
			updateTimer(Mathf.RoundToInt(secondsLeft));
			
			yield return new WaitForSeconds(deltatime);
		}
		if(!levelFinished)
		{
			//gameover with "out of time" message
			levelFinished = true;

			Unsubscribe();
			GUIModule.instance.HideGameplayGUI();
			GUIModule.instance.ShowGameoverGUI();


		}
	}

}
