/*
 * Each test plays the event lines Host.Handle accepts against a scene, then checks Host.Show's
 * summary, the log, saved files or the loader's answers. Expected timers and stars follow the
 * level data in Host.BuildScene: level 1 runs 30 seconds, level 2 runs 20 and level 3 runs 10.
 * Every test but the loader test starts with Scene.New; the loader test works only on Res_Global's
 * statics.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Framework.Utils.Serialization;
using UnityEngine;
using Xunit;

/// <summary>One test a job, each played through the example's scene and events.</summary>
public class JobTests
{
    [Fact]
    public void StartingALevelShowsItsScreensLoadsAnAdAndCountsDown()
    {
        Scene.New();
        SoundFactory.instance.PlaySound("sound_Victory");
        Scene.Play("load 1", "wait 2.5");
        // The sound started before the load is no longer playing 2.5 seconds into the level.
        Assert.Null(SoundFactory.instance.GetComponent<AudioSource>().playing);
        // Nothing is shown yet, and the timer label has never been written, so its field is empty.
        Assert.Equal("screens:  | timer:  | stars: 0", Host.Show());

        var log = Scene.Log(() => Scene.Play("wait 1"));
        Assert.Contains("AdsHandler: ad requested", log);
        // Level 1 has 30 seconds, so reading 29 here and 28 a second later shows one tick per
        // second.
        Assert.Equal("screens: full-screen ad, gameplay | timer: 29 | stars: 0", Host.Show());
        Scene.Play("wait 1");
        Assert.Equal("screens: full-screen ad, gameplay | timer: 28 | stars: 0", Host.Show());
    }

    [Fact]
    public void RunningOutOfTimeEndsOnGameOver()
    {
        Scene.New();
        Scene.Play("load 3", "wait 14");
        // Level 3 has 10 seconds, so 14 seconds in it has reached 0 and game over is up; the level
        // is built locked, yet "load 3" still plays it.
        Assert.Equal("screens: full-screen ad, game over | timer: 0 | stars: 0", Host.Show());
    }

    [Fact]
    public void ACrashEndsOnGameOverAndStopsTheTimer()
    {
        Scene.New();
        Scene.Play("load 1", "wait 4", "crash", "wait 2");
        // Four seconds in, the timer reads 28, as it does in the first test; it still reads 28 two
        // seconds after the crash, so the crash stopped it.
        Assert.Equal("screens: full-screen ad, game over | timer: 28 | stars: 0", Host.Show());
    }

    [Fact]
    public void StoppingInTheGoalZoneShowsVictoryAndSavesTheProgress()
    {
        Scene.New();
        Scene.Play("load 1", "wait 4", "stop");
        // A first-try win gives three stars, matching StarAttempts_3 = 1 in Host's level data.
        Assert.Equal("screens: full-screen ad, victory, next level | timer: 28 | stars: 3", Host.Show());
        Assert.Equal("sound_Victory", SoundFactory.instance.GetComponent<AudioSource>().playing.name);
        // The stub's Instantiate names each copy after its original plus "(Clone)", so this finds
        // an instantiated housead.
        Assert.Contains(Object.FindObjectsOfType<Transform>(), transform => transform.gameObject.name == "housead(Clone)");

        var saved = Dumper.LoadObjectFromXML<List<LevelData>>(Scene.SavePath);
        Assert.Equal(3, saved.Single(level => level.levelNumber == 1).starsCount);
        // Host builds level 2 locked, so the unlocked level here is saved progress.
        Assert.False(saved.Single(level => level.levelNumber == 2).isLoked);
    }

    [Fact]
    public void SavedProgressIsRestoredWhenTheLevelManagerStarts()
    {
        Scene.New();
        Scene.Play("load 1", "wait 4", "stop");
        Scene.New(Application.persistentDataPath);
        Assert.Equal(3, LevelManager.instance.GetLevelData(1).starsCount);
        // The scene is new and Host builds level 2 locked, so this unlocked level 2 is the saved
        // progress read back.
        Assert.False(LevelManager.instance.GetLevelData(2).isLoked);
    }

    [Fact]
    public void VictoryButtonsRestartGoToTheNextLevelTheLevelSelectionAndTheMenu()
    {
        Scene.New();
        Scene.Play("load 1", "wait 4", "stop", "press restart");
        // After restart the victory screen and its stars are inactive, so the star count is 0
        // again.
        Assert.Equal("screens: loading, full-screen ad | timer: 28 | stars: 0", Host.Show());
        Scene.Play("wait 4", "stop");
        // The second try on level 1 gets two stars, matching StarAttempts_2 = 2.
        Assert.EndsWith("victory, next level | timer: 28 | stars: 2", Host.Show());

        Scene.Play("press levels", "press menu");
        Assert.Equal("screens: full-screen ad, level selection, start game | timer: 28 | stars: 0", Host.Show());
        Scene.Play("press next", "wait 4");
        // Level 2 has 20 seconds, so it reads 18 after four seconds, the same two ticks level 1
        // showed.
        Assert.Equal("screens: full-screen ad, gameplay, level selection, start game | timer: 18 | stars: 0", Host.Show());
    }

    [Fact]
    public void TheLoaderGivesPrefabsFromStorageAndFromDownloads()
    {
        // A bundle in the stub is text whose first line names its main asset, so "cars" resolves
        // to an object named car_model.
        File.WriteAllText(Path.Combine(Scene.Server, "cars_content.unity3d"), "car_model\n");
        File.WriteAllText(Path.Combine(Scene.Server, "notes_data.unity3d"), "notes\n");
        var given = new List<DownloadRequest>();
        // "buildings" is held by the loader's ContentPack container, so it is answered at once
        // without running a frame.
        Res_Global.GetPrefab(given.Add, "buildings", DownloadType.ContentPack);
        Assert.Equal("buildings", given.Single().Resource.name);

        Res_Global.GetPrefab(given.Add, "cars", DownloadType.ContentPack);
        Res_Global.GetPrefab(given.Add, "cars", DownloadType.ContentPack);
        Res_Global.GetPrefab(given.Add, "lost", DownloadType.ContentPack);
        Res_Global.RequestFile("notes", 0, DownloadType.DataPack, given.Add);
        Res_Global.RequestFile("gone", 0, DownloadType.DataPack, given.Add);
        Assert.Null(Res_Global.GetPrefab("wheels", DownloadType.ContentPack));
        Res_Global.GetPrefab(given.Add, "wheels", DownloadType.ContentPack);
        // Four frames let the downloads started above finish and answer their callbacks.
        Engine.Run(4 * Engine.Step);

        // Expected in order: the stored prefab, two answers with the downloaded prefab, the
        // default for "lost" and "wheels", then the two data-pack requests, which give no prefab
        // whether they succeed ("notes") or fail ("gone").
        Assert.Equal(new[] { "buildings", "car_model", "car_model", "default_content", "default_content", null, null }, given.Select(request => request.Resource?.name));
        var completed = DownloadStatus.Completed;
        var error = DownloadStatus.Error;
        Assert.Equal(new[] { completed, completed, completed, error, error, completed, error }, given.Select(request => request.Status));
        Assert.Equal("car_model", Res_Global.GetPrefab("cars", DownloadType.ContentPack).name);

        var later = new List<DownloadRequest>();
        Res_Global.GetPrefab(later.Add, "cars", DownloadType.ContentPack);
        Res_Global.GetPrefab(later.Add, "lost", DownloadType.ContentPack);
        // Later requests are answered from what the loader now holds, with "lost" again getting
        // the default and Error; the earlier callback gets nothing more, so given stays at seven.
        Assert.Equal(new[] { ("car_model", completed), ("default_content", error) }, later.Select(request => (request.Resource.name, request.Status)));
        Assert.Equal(7, given.Count);

        Res_Global.ClearAllPrefabs();
        Assert.Null(Res_Global.GetPrefab("cars", DownloadType.ContentPack));
    }

    [Fact]
    public void ResHandlerLoadsModulesByNameAndScenes()
    {
        Scene.New();
        File.WriteAllText(Path.Combine(Scene.Server, "quests_content.unity3d"), "quest_board\n");
        File.WriteAllText(Path.Combine(Scene.Server, "city_data.unity3d"), "city\n");
        var log = Scene.Log(() => Scene.Play("module ContentPack Quests", "module ContentPack Goods"));
        Assert.Equal("quest_board", Res_Global.GetPrefab("quests", DownloadType.ContentPack).name);
        // Goods has no file on the server, so its download fails and is logged.
        Assert.Contains("shit happens with download", log);

        log = Scene.Log(() => Scene.Play("scene city DataPack"));
        Assert.Contains("Completed Download city", log);
        // After the scene load, the downloaded quests prefab is no longer held.
        Assert.Null(Res_Global.GetPrefab("quests", DownloadType.ContentPack));
    }

    [Fact]
    public void BufferGenRendersItsFourBuffersAndDrawsThem()
    {
        Scene.New();
        var rectangles = new[] { new Rect(10, 10, 250, 200), new Rect(10, 220, 250, 200), new Rect(10, 430, 250, 200), new Rect(10, 630, 250, 200) };
        // Four tiles of 250 by 200 at x 10, with y at 10, 220, 430 and 630.
        Assert.Equal(rectangles, GUI.drawn.Select(drawn => drawn.Key));
        var buffers = GUI.drawn.Select(drawn => (RenderTexture)drawn.Value).ToList();
        // Each buffer takes the stub's screen size, 1280 by 720.
        Assert.All(buffers, buffer => Assert.Equal((1280, 720), (buffer.width, buffer.height)));
        var shaders = new[] { "velvoRix/UnlitAlbedo", "velvoRix/WorldNormal", "Hidden/Camera-DepthTexture", "velvoRix/WorldPosition" };
        Assert.Equal(shaders, buffers.Select(buffer => buffer.renderedWith.name));
        Assert.Equal(RenderingPath.UsePlayerSettings, Object.FindObjectsOfType<BufferGen>().Single().GetComponent<Camera>().renderingPath);
    }

    [Fact]
    public void PressingMoreGamesOpensTheMarketLink()
    {
        Scene.New();
        // The stub's OpenURL prints the link it is given, so the log shows which link was opened.
        Assert.Contains("OpenURL market://search", Scene.Log(() => Scene.Play("press moregames")));
    }
}
