/*
 * Stands in for the Unity host, building the scene objects the game's components need and then
 * driving the frame loop from lines read on standard input. The loader and GUI objects are built
 * inactive and activated only after their fields are set, because in this engine activation is
 * what runs Awake. Each input line goes through Handle, which turns it into a call or message and
 * then runs two frames; Show then reports which screens are visible. BuildScene and BuildLevel
 * fill the shared statics (screens, car, goal zone) that Handle and Show read, so BuildScene must
 * run before the first line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Framework.CarMechanics;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part, as Unity and the game's scenes would play it: builds the scene objects, fills
/// their Inspector fields, runs frames and delivers the player's events, one a line.
/// </summary>
public static class Host
{
    /// <summary>
    /// Printed at start, and whenever a line names no known event or fails to parse.
    /// </summary>
    const string Usage = "events: load N | wait S | crash | stop | press restart|next|levels|menu|moregames | module TYPE MODULE | scene NAME TYPE";

    /// <summary>
    /// Maps the word after "press" to the message sent to the victory screen; a word missing from
    /// it throws KeyNotFoundException, which Handle answers with the usage text.
    /// </summary>
    static readonly Dictionary<string, string> victoryButtons = new Dictionary<string, string>
    {
        { "restart", "RestartButtonPressed" },
        { "next", "NextLevelButtonPressed" },
        { "levels", "LevelSelectButtonPressed" },
        { "menu", "MenuButtonPressed" },
    };

    /// <summary>
    /// Every screen made by Screen, in creation order, which is the order Show lists them in.
    /// </summary>
    static List<GameObject> screens;
    static GameObject car, moreGames;
    static Collider goalZone;

    public static void Main(string[] args)
    {
        // An optional first argument replaces the loader's bundle server root; with none,
        // Res_Global keeps its own value.
        BuildLoader(args.Length > 0 ? args[0] : null);
        BuildScene();
        Console.WriteLine("progress is saved under " + Application.persistentDataPath);
        // One Step rounds to exactly one frame, so every behaviour awoken while building gets its
        // Start call before the first event.
        Engine.Run(Engine.Step);
        Console.WriteLine(Usage);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Handle(line);
            Console.WriteLine(Show());
        }
    }

    /// <summary>The loader, once: it keeps its tables in statics and refuses a second instance.</summary>
    public static void BuildLoader(string bundleServerRoot)
    {
        // Subscribed first, so every later scene load, the first level included, rebuilds the car,
        // goal zone and level controller through BuildLevel.
        SceneManager.sceneLoaded += BuildLevel;
        var go = new GameObject("Res_Global");
        // Kept inactive while its fields are filled; SetActive(true) at the end runs its Awake, so
        // Awake sees the containers and the server root.
        go.SetActive(false);
        var loader = go.AddComponent<Res_Global>();
        // One ContentPack container: "buildings" is held locally, and "default_content" is what a
        // failed content download gets instead, as the loader test shows.
        loader.dataContainer = new[]
        {
            new Res_Global.DataContainer { type = DownloadType.ContentPack, container = new[] { Prefab(go, "buildings") }, defaultPrefab = Prefab(go, "default_content") },
        };
        if (bundleServerRoot != null)
            loader.bundleServerRoot = bundleServerRoot;
        go.SetActive(true);
    }

    static GameObject Prefab(GameObject holder, string name)
    {
        var prefab = Child(holder, name);
        // Stays inactive even after its holder is activated.
        prefab.SetActive(false);
        return prefab;
    }

    public static void BuildScene()
    {
        // These three are active on creation, so their Awake runs inside AddComponent, before
        // levelData and currentLevel are assigned below.
        new GameObject("Res_Handler").AddComponent<Res_Handler>();
        new GameObject("SoundFactory").AddComponent<SoundFactory>();
        var levels = new GameObject("LevelManager").AddComponent<LevelManager>();
        // Levels 0 to 3 get 10, 30, 20 and 10 seconds, and levels 2 and 3 start locked; the three
        // StarAttempts values are the same for every level.
        levels.levelData = new[] { Level(0, 10, false), Level(1, 30, false), Level(2, 20, true), Level(3, 10, true) };
        levels.currentLevel = new LevelData();

        var gui = new GameObject("GUI");
        // GUIModule's Awake builds its VictoryGUICtrl from victoryGUI, so every field below must
        // be set before gui is activated.
        gui.SetActive(false);
        var module = gui.AddComponent<GUIModule>();
        screens = new List<GameObject>();
        module.loadingGUI = Screen(gui, "loading");
        module.fullScreenADGUI = Screen(gui, "full-screen ad");
        module.gameplayGUI = Screen(gui, "gameplay");
        module.gameoverGUI = Screen(gui, "game over");
        module.gameWinGUI = Screen(gui, "game win");
        module.levelSelectionGUI = Screen(gui, "level selection");
        module.startGameGUI = Screen(gui, "start game");
        // The label is a child of the gameplay screen, but Show reads its text whether or not that
        // screen is visible.
        module.timerLabel = Child(module.gameplayGUI, "timer").AddComponent<UILabel>();
        var victory = Screen(gui, "victory");
        module.victoryGUI = victory.AddComponent<VictoryGUI>();
        module.victoryGUI.ActiveStarsTweeners = new[] { Star(victory), Star(victory), Star(victory) };
        // Also a Screen, but a child of the victory screen, so Show lists it only while victory is
        // active too.
        module.victoryGUI.NextLevelButton = Screen(victory, "next level");
        moreGames = Child(gui, "more games");
        moreGames.AddComponent<moregamesplug>();
        // Activation enables the active children recursively; behaviours on screens that are still
        // inactive stay unawoken until those screens are shown.
        gui.SetActive(true);
        BuildCamera();
    }

    static LevelData Level(int number, int time, bool locked)
    {
        return new LevelData { levelNumber = number, sceneName = "Level" + number, levelTime = time, isLoked = locked, StarAttempts_3 = 1, StarAttempts_2 = 2, StarAttempts_1 = 3 };
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static GameObject Screen(GameObject gui, string name)
    {
        var screen = Child(gui, name);
        screen.SetActive(false);
        screens.Add(screen);
        return screen;
    }

    static TweenScale Star(GameObject victory)
    {
        var star = Child(victory, "star").AddComponent<TweenScale>();
        star.to = new Vector3(1, 1, 1);
        return star;
    }

    /// <summary>A camera with BufferGen, and the camera that renders the buffers as its child.</summary>
    public static void BuildCamera()
    {
        var main = new GameObject("Main Camera");
        main.AddComponent<Camera>();
        Child(main, "Buffer Camera").AddComponent<Camera>();
        // Added last: on this active object its Awake runs inside AddComponent, and both cameras
        // already exist by then.
        main.AddComponent<BufferGen>();
    }

    /// <summary>Each level scene: the car, the goal zone, the level's controller and a camera.</summary>
    static void BuildLevel(string sceneName)
    {
        car = new GameObject("Car");
        // At 10 along z the car is above CollisionDetector's rest speed of 0.1, so a trigger stay
        // counts as stopping only after "stop" zeroes the velocity.
        car.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        // Comes after the Rigidbody because CollisionDetector's Awake fetches it.
        car.AddComponent<CollisionDetector>();
        goalZone = new GameObject("Goal Zone").AddComponent<Collider>();
        new GameObject("Level").AddComponent<LevelController>();
        BuildCamera();
    }

    /// <summary>Delivers one event, then lets two frames pass: a download starts in the first and ends in the next.</summary>
    public static void Handle(string line)
    {
        // A null separator splits on any whitespace; a blank line gives no words, and words[0]
        // then throws into the catch below.
        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "load":
                    LevelManager.instance.LoadLevel(int.Parse(words[1]));
                    break;
                case "wait":
                    // Seconds are rounded to whole frames of 1/16 s: "wait 2.5" runs 40 frames,
                    // and "wait 0.1" runs 2.
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "crash":
                    car.SendMessage("OnCollisionEnter", new Collision());
                    break;
                case "stop":
                    // Velocity is zeroed first so that the rest check passes when the trigger
                    // message arrives.
                    car.GetComponent<Rigidbody>().velocity = new Vector3();
                    car.SendMessage("OnTriggerStay", goalZone);
                    break;
                case "press":
                    if (words[1] == "moregames")
                        moreGames.SendMessage("OnPress", true);
                    else
                        GUIModule.instance.victoryGUI.gameObject.SendMessage(victoryButtons[words[1]]);
                    break;
                case "module":
                    Res_Handler.link.LoadResource(Parse<DownloadType>(words[1]), Parse<ModuleType>(words[2]));
                    break;
                case "scene":
                    Res_Handler.link.LoadScene(words[1], Parse<DownloadType>(words[2]));
                    break;
                default:
                    Console.WriteLine(Usage);
                    // An unknown event word prints the usage and returns without running any
                    // frames.
                    return;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is KeyNotFoundException)
        {
            // Bad input (an unparsable number, a missing word, an unknown enum name or an unknown
            // button) prints the usage, and the two frames below still run.
            Console.WriteLine(Usage);
        }
        Engine.Run(2 * Engine.Step);
    }

    static T Parse<T>(string name) where T : struct
    {
        // Case-insensitive, so "contentpack" parses as ContentPack; an unknown name throws
        // ArgumentException, which Handle catches.
        return (T)Enum.Parse(typeof(T), name, true);
    }

    /// <summary>What the screen shows: the active screens, the timer label and the stars lit.</summary>
    public static string Show()
    {
        var shown = screens.Where(screen => screen.activeInHierarchy).Select(screen => screen.name);
        var stars = GUIModule.instance.victoryGUI.ActiveStarsTweeners;
        // Value equals to only after PlayForward; a reset star holds its from value and is not
        // counted.
        var lit = stars.Count(star => star.gameObject.activeInHierarchy && star.value.Equals(star.to));
        // Until the timer first updates, the label's text is null, which prints as an empty field:
        // "timer:  |".
        return "screens: " + string.Join(", ", shown) + " | timer: " + GUIModule.instance.timerLabel.text + " | stars: " + lit;
    }
}
