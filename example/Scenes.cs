// Plays the part of the scene files and Unity's loader: builds each scene's objects when it
// loads and sets the scripts' serialized fields by reflection.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The floor's layer. The ball's groundLayer mask is 1 &lt;&lt; 8 = 256, so the ground ray
    /// tests the floor and no other collider.
    /// </summary>
    public const int GroundLayer = 8;

    // This scene's objects by name.
    public static readonly Dictionary<string, GameObject> Named = new Dictionary<string, GameObject>();
    /// <summary>
    /// Guards against a second Exit object and a second Build handler, which would build each scene
    /// twice.
    /// </summary>
    static bool installed;

    public static void Install()
    {
        if (installed) return;
        installed = true;
        // Made with new GameObject rather than Make, so it is not in Named and Show never lists
        // it.
        new GameObject("Exit").AddComponent<Exit>();
        SceneManager.sceneLoaded += Build;
    }

    /// <summary>
    /// Sets an instance field of any visibility, found by name on the script's own type. A misspelt
    /// name makes GetField return null, so SetValue throws NullReferenceException.
    /// </summary>
    static void Set(Component script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);

    static GameObject Make(string name, Vector3 position = default, float size = 1)
    {
        // Registering in Named lets Program find and describe the object; a repeated name replaces
        // the earlier entry.
        var o = Named[name] = new GameObject(name);
        o.transform.position = position;
        o.transform.localScale = new Vector3(size, size, size);
        return o;
    }

    static T Add<T>(string name) where T : Component, new() => Make(name).AddComponent<T>();

    static void Build(Scene scene)
    {
        // Cleared first so that names from the previous scene cannot be looked up; GameController
        // is then added to every scene.
        Named.Clear();
        Add<GameController>("GameController");
        if (scene.buildIndex == 0) Menu();
        else if (scene.buildIndex == 1) Settings();
        else Level(scene.buildIndex);
    }

    static void Menu()
    {
        var menu = Add<MainMenuController>("MainMenu");
        Set(menu, "playGameButton", Add<Button>("Play"));
        Set(menu, "settingsButton", Add<Button>("Settings"));
        Set(menu, "exitGameButton", Add<Button>("Exit"));
        Add<Button>("Website").onClick.AddListener(Add<OpenURL>("OpenURL").OpenWebsite);

        var loading = Add<LoadingScreenController>("Loading");
        Set(loading, "loadingScreenPanel", Make("LoadingPanel"));
        Set(loading, "loadingProgressSlider", Add<Slider>("LoadingSlider"));
        Set(loading, "loadingPercentageText", Add<TMP_Text>("LoadingPercentage"));
        Set(loading, "loadingStatusText", Add<TMP_Text>("LoadingStatus"));
    }

    static void Settings()
    {
        var settings = Add<SettingsController>("SettingsScreen");
        Set(settings, "playerNameInput", Add<TMP_InputField>("NameField"));
        Set(settings, "difficultySlider", Add<Slider>("DifficultySlider"));
    }

    // Build indices 2..5: levels 1..4.
    static void Level(int index)
    {
        // Spans y from -20 to 0, so its top is at 0, where the ball of size 1 centred at 0.5
        // rests.
        var floor = Make("Floor", new Vector3(0, -10, 0), 20);
        floor.layer = GroundLayer;
        floor.AddComponent<Collider>();
        // Tilting starts at build index 3; mouse control is on only at index 5, the last level.
        if (index >= 3) Set(floor.AddComponent<GroundTiltController>(), "enableMouseControl", index == 5);

        var ball = Make("Ball", new Vector3(0, 0.5f, 0));
        ball.tag = "Ball";
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<SphereCollider>();
        Set(ball.AddComponent<PlayerBallController>(), "groundLayer", (LayerMask)(1 << GroundLayer));

        Set(Make("Camera", new Vector3(0, 5, -10)).AddComponent<CameraFollowController>(), "targetBall", ball.transform);

        var hud = Add<GameplayUIController>("HUD");
        Set(hud, "playerNameText", Add<TMP_Text>("PlayerName"));
        Set(hud, "lifeIcons", new[] { Add<Image>("Life1"), Add<Image>("Life2"), Add<Image>("Life3") });
        Set(hud, "fullLifeSprite", new Sprite { name = "full" });
        Set(hud, "emptyLifeSprite", new Sprite { name = "empty" });
        Set(hud, "levelBigTitleText", Add<TMP_Text>("BigTitle"));
        Set(hud, "levelSmallTitleText", Add<TMP_Text>("SmallTitle"));
        Set(hud, "controlsText", Add<TMP_Text>("Controls"));

        var goal = Make("Goal", new Vector3(0, 0.5f, 8));
        goal.AddComponent<Collider>();
        // Build indices 2 to 4 pass the next index, cast to GoalDestiny (index 2 gives 3); index 5
        // goes to Menu.
        Set(goal.AddComponent<GoalController>(), "goalDestiny",
            index == 5 ? GoalController.GoalDestiny.Menu : (GoalController.GoalDestiny)(index + 1));
        // A 60-unit box around the origin, spanning -30 to 30 on each axis.
        Make("DeathZone", default, 60).AddComponent<Collider>();
        if (index == 5)
        {
            var bumper = Make("Bumper", new Vector3(3, 0.5f, 3));
            bumper.AddComponent<Collider>();
            bumper.AddComponent<BumperController>();
        }
    }
}
