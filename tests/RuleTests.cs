/*
 * Tests for level loading, star scoring, saving and restoring progress, and download requests.
 * Most tests rebuild the scene with Scene.New, then drive it with event lines through Scene.Play
 * or call LevelManager directly. They check results through logged console text, Host.Show
 * summaries or the saved XML file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Framework.Utils.Serialization;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void AnUnknownLevelOnlyWarnsAndTheCurrentLevelAgainDoesNothing()
    {
        Scene.New();
        // A level number with no data only logs a warning.
        Assert.Contains("Warning: there is no level with number: 9", Scene.Log(() => Scene.Play("load 9", "wait 4")));
        Scene.Play("load 1", "wait 4");
        // Loading the level that is already current logs no "show ads!" line.
        Assert.DoesNotContain("show ads!", Scene.Log(() => Scene.Play("load 1", "wait 4")));
        Assert.Equal(1, LevelManager.instance.currentLevel.levelNumber);
    }

    [Fact]
    public void StarsDropAtStrictRetryThresholds()
    {
        Scene.New();
        var levels = LevelManager.instance;
        levels.LoadLevel(1);
        var stars = new List<int>();
        // Stars are read before each reload, so retries run from 0 to 4 and give 3, 2, 1, then 0
        // twice.
        for (int retries = 0; retries < 5; retries++)
        {
            stars.Add(levels.CalculateStars());
            levels.ReloadLevel();
        }
        Assert.Equal(new[] { 3, 2, 1, 0, 0 }, stars);
    }

    [Fact]
    public void LevelZeroAndTheLastLevelHaveNoNextLevel()
    {
        Scene.New();
        var levels = LevelManager.instance;
        // Level 1 is locked here, before any level is loaded.
        levels.GetLevelData(1).isLoked = true;
        Assert.False(levels.HaveNextLevel());
        // With no next level, unlocking changes nothing, so level 1 stays locked.
        levels.UnlockNextLevel();
        Assert.True(levels.GetLevelData(1).isLoked);

        // Level 3 is the last level, so the summary after stopping shows no further level.
        Scene.Play("load 3", "wait 4", "stop");
        Assert.Equal("screens: full-screen ad, game win | timer: 8 | stars: 0", Host.Show());
    }

    [Fact]
    public void StarsOnlyGoUpAndAreSavedWhenTheyDo()
    {
        Scene.New();
        var levels = LevelManager.instance;
        levels.LoadLevel(1);
        levels.currentLevel.starsCount = 2;
        levels.SetupLevelStars(1);
        // A count of 1 is lower than the stored 2, so the stars are kept and no save file is
        // written.
        Assert.Equal(2, levels.currentLevel.starsCount);
        Assert.False(File.Exists(Scene.SavePath));
        levels.SetupLevelStars(3);
        // Reading the file back shows that raising the stars to 3 saved them for level 1.
        Assert.Equal(3, Dumper.LoadObjectFromXML<List<LevelData>>(Scene.SavePath).Single(level => level.levelNumber == 1).starsCount);
    }

    [Fact]
    public void SavedDataGivesOnlyStarsAndLocksOfKnownLevels()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var saved = new List<LevelData> { new LevelData { levelNumber = 2, starsCount = 1, levelTime = 99 }, new LevelData { levelNumber = 7, starsCount = 3 } };
        Dumper.SaveObjectToXML(saved, folder + "/PlayerLevelData");
        Scene.New(folder);
        var level = LevelManager.instance.GetLevelData(2);
        // Level 2 takes its stars and lock state from the save, but its time stays 20 rather than
        // the saved 99.
        Assert.Equal((1, false, 20), (level.starsCount, level.isLoked, level.levelTime));
        // Level 7 is in the save but unknown, so the list still holds only levels 0 to 3.
        Assert.Equal(new[] { 0, 1, 2, 3 }, LevelManager.instance.GetAllLevels().Select(each => each.levelNumber));
    }

    [Fact]
    public void AMovingCarInTheGoalZoneDoesNotEndTheLevel()
    {
        Scene.New();
        Scene.Play("load 1", "wait 4");
        // Sends OnTriggerStay to the scene's only CollisionDetector while the car still moves.
        Object.FindObjectsOfType<Framework.CarMechanics.CollisionDetector>().Single().gameObject.SendMessage("OnTriggerStay");
        Assert.Equal("screens: full-screen ad, gameplay | timer: 28 | stars: 0", Host.Show());
    }

    [Fact]
    public void StatusProgressAndErrorsReachWaitersOfWaiters()
    {
        var first = new DownloadRequest("a");
        var second = new DownloadRequest("a");
        var third = new DownloadRequest("a");
        // Builds a chain, so the third request hears updates only through the second.
        first.AddWaiter(second);
        second.AddWaiter(third);
        first.SetStatus = DownloadStatus.Loading;
        first.SetProgress = 0.5f;
        Assert.Equal((DownloadStatus.Loading, 0.5f), (third.Status, third.Progress));
        first.SetError("lost");
        Assert.Equal(DownloadStatus.Error, third.Status);
    }

    [Fact]
    public void GetPrefabWithNoCallbackIsRefused()
    {
        // The bundle file exists, so the refusal comes from the null callback and not from a
        // missing file.
        File.WriteAllText(Path.Combine(Scene.Server, "ghost_content.unity3d"), "ghost\n");
        var log = Scene.Log(() =>
        {
            Res_Global.GetPrefab(null, "ghost", DownloadType.ContentPack);
            // Runs four steps, so a download that had started would have logged.
            Engine.Run(4 * Engine.Step);
        });
        Assert.Contains("Null Reference Return Function", log);
        Assert.DoesNotContain("Download ghost", log);
    }
}
