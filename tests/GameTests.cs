/*
 * Drives the game through its scenes and checks the results. Each test loads a scene by build
 * index, steps frames and feeds text commands to Program.Run. It then reads back static
 * GameController state, named objects, saved preferences, console output and quit events. Because
 * that state is static, the constructor clears saved preferences for every test, and Load resets
 * lives, difficulty and name before loading, so nothing from an earlier test carries over. Printed
 * and Quits wrap an action to capture console text or count Application.quitting events.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's scenes and runs the frame loop, as the program does.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so every test starts with no stored preference keys.
    /// </summary>
    public GameTests() => PlayerPrefs.DeleteAll();

    /// <summary>
    /// The statics are set before LoadScene so the scene's scripts see known values, and
    /// Scenes.Install comes before the load. One Engine.Frame is needed before assertions, since
    /// loads take effect on a frame, as LoadLevelOnlyLoadsLevelsWhileLivesRemain shows.
    /// </summary>
    static void Load(int scene, int difficulty = 1)
    {
        GameController.playerLives = 3;
        GameController.gameDifficulty = difficulty;
        GameController.playerName = "Player";
        Scenes.Install();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>
    /// Commands run in order, each a verb with arguments, such as "hold w 0.5" or "click Play".
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (var line in lines) Program.Run(line);
    }

    static GameObject Get(string name) => Scenes.Named[name];
    static int Scene => SceneManager.GetActiveScene().buildIndex;
    static Rigidbody Ball => Get("Ball").GetComponent<Rigidbody>();
    static string Text(string name) => Get(name).GetComponent<TMP_Text>().text;
    /// <summary>
    /// Joins the three life icons' sprite names in order, so losing one of three lives reads
    /// "full,full,empty".
    /// </summary>
    static string Icons => string.Join(",", new[] { "Life1", "Life2", "Life3" }.Select(n => Get(n).GetComponent<Image>().sprite.name));
    /// <summary>
    /// A rotation's quaternion x is the sine of half the angle, and degrees*PI/360 is that half
    /// angle in radians: 20 degrees gives sin(10°)≈0.174, checked to within 0.01.
    /// </summary>
    static void Tilted(double degrees) => Assert.Equal(Math.Sin(degrees * Math.PI / 360), Get("Floor").transform.rotation.x, 0.01);

    /// <summary>
    /// Swaps Console.Out for a StringWriter while act runs, then puts the previous writer back and
    /// returns what was written.
    /// </summary>
    static string Printed(Action act)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        act();
        Console.SetOut(console);
        return output.ToString();
    }

    /// <summary>
    /// Counts quitting events only during act; the handler is removed afterwards so later tests are
    /// not counted.
    /// </summary>
    static int Quits(Action act)
    {
        int quit = 0;
        Action quitting = () => quit++;
        Application.quitting += quitting;
        act();
        Application.quitting -= quitting;
        return quit;
    }

    [Fact]
    public void MainMenuLoadsSettingsPlaysOpensSettingsAndExits()
    {
        PlayerPrefs.SetString("PlayerName", "Bob");
        Load(0);
        Assert.Equal("Bob", GameController.playerName);
        // Lives are zeroed first to show that Play restores them to 3.
        GameController.playerLives = 0;
        Run("click Play");
        Assert.Equal((2, 3), (Scene, GameController.playerLives));
        Run("press escape", "click Settings");
        Assert.Equal(1, Scene);
        Run("press escape");
        Assert.Equal(1, Quits(() => Run("click Exit")));
    }

    [Fact]
    public void SettingsShowAndSaveNameAndDifficulty()
    {
        PlayerPrefs.SetString("PlayerName", "Ann");
        PlayerPrefs.SetInt("GameDifficulty", 2);
        Load(0);
        Run("click Settings");
        // The slider value is a float, hence 2f beside the saved int 2.
        Assert.Equal(("Ann", 2f), (Get("NameField").GetComponent<TMP_InputField>().text, Get("DifficultySlider").GetComponent<Slider>().value));
        Run("type Alice", "slide 0");
        Assert.Equal(("Alice", 0), (GameController.playerName, GameController.gameDifficulty));
        Assert.Contains("PlayerName=Alice", File.ReadAllLines("PlayerPrefs.txt"));
        Assert.Contains("GameDifficulty=0", File.ReadAllLines("PlayerPrefs.txt"));
        // An empty name is saved as "Random".
        Run("type");
        Assert.Equal("Random", PlayerPrefs.GetString("PlayerName"));
    }

    [Fact]
    public void DifficultyTunesTheBall()
    {
        string log = Printed(() => Load(2, difficulty: 2));
        Assert.Equal((1.5f, 0.6f, 0.8f), (Ball.mass, Ball.drag, Ball.angularDrag));
        // The log line is matched as printed, including its Spanish wording.
        Assert.Contains("Dificultad: Hard - Umbral: 80, Torque suelo: 120", log);
    }

    [Fact]
    public void BallRollsJumpsAndTurnsInTheAir()
    {
        Load(2, difficulty: 0);
        Run("hold w 0.5");
        Assert.True(Ball.angularVelocity.x > 0);
        // Allows a speed of up to 10 plus a small float tolerance.
        Assert.InRange(Ball.velocity.z, 1, 10.001f);
        Run("press space", "wait 0.5");
        Assert.True(Ball.velocity.y > 0 && Get("Ball").transform.position.y > 1);
        // While airborne the ball's drag reads 0.01.
        Assert.Equal(0.01f, Ball.drag);
        Run("hold d 0.2");
        Assert.True(Ball.angularVelocity.z > 0);
    }

    [Fact]
    public void DeathZoneCostsALifeAndTheLastSendsToTheMenu()
    {
        Load(2);
        var ball = Get("Ball");
        Run("leave DeathZone");
        Assert.Equal((2, 2), (GameController.playerLives, Scene));
        // Losing a life reloads the level, so Ball is a new object.
        Assert.NotSame(ball, Get("Ball"));
        Assert.Equal("full,full,empty", Icons);
        GameController.playerLives = 1;
        Run("leave DeathZone");
        // The last life sends play to scene 0 with lives at 0.
        Assert.Equal((0, 0), (GameController.playerLives, Scene));
    }

    [Fact]
    public void GoalLoadsItsDestiny()
    {
        Load(2);
        Run("enter Goal");
        Assert.Equal(3, Scene);
    }

    [Fact]
    public void BumperPushesTheBallAway()
    {
        Load(5);
        Ball.velocity = new Vector3(-2, 0, 0);
        Run("hit Bumper");
        // Starting from x = -2, the bumper hit must leave z between -0.71 and -0.6.
        Assert.InRange(Ball.velocity.z, -0.71f, -0.6f);
    }

    [Fact]
    public void CameraFollowsFromBehindAndTurnsToTheBall()
    {
        Load(2);
        Run("wait 1");
        var camera = Get("Camera").transform;
        // Compares formatted strings, so the components only need to match as far as
        // Vector3.ToString rounds them.
        Assert.Equal(new Vector3(0, 2, -5).ToString(), camera.position.ToString());
        Assert.InRange(camera.rotation.x, 0.03f, 0.145f);
    }

    [Fact]
    public void FloorTiltsWithArrowsAndEnabledMouse()
    {
        Load(3);
        Run("hold up 1");
        Tilted(20);
        Load(5);
        // Scene 5 has mouse tilting enabled, so this mouse command tilts the floor 30 degrees.
        Run("mouse 0 1 1");
        Tilted(30);
    }

    [Fact]
    public void HudShowsAndFollowsThePlayer()
    {
        Load(2);
        Assert.Equal(("Player", "full,full,full", "LEVEL 1 - Amateur Golf"), (Text("PlayerName"), Icons, Text("BigTitle")));
        Assert.Contains("Reto 1/4", Text("SmallTitle"));
        Assert.Contains("WASD", Text("Controls"));
        Run("wait 5");
        Assert.False(Get("BigTitle").activeSelf);
        GameController.SetPlayerName("Zoe");
        GameController.LoseLife();
        Assert.Equal(("Zoe", "full,full,empty"), (Text("PlayerName"), Icons));
    }

    [Fact]
    public void LoadingScreenShowsMessagesAndProgress()
    {
        Load(0);
        // The panel stays hidden until a progress value is reported.
        Assert.False(Get("LoadingPanel").activeSelf);
        Run("wait 2");
        Assert.Equal("Preparing levels...", Text("LoadingStatus"));
        Run("progress 0.45");
        Assert.True(Get("LoadingPanel").activeSelf);
        // A reported 0.45 shows as a slider value of 0.5 and "50%".
        Assert.Equal((0.5f, "50%"), (Get("LoadingSlider").GetComponent<Slider>().value, Text("LoadingPercentage")));
    }

    [Fact]
    public void EscapeReturnsToTheMenuThenQuits()
    {
        Load(2);
        Run("press escape");
        Assert.Equal(0, Scene);
        // The copy that the menu scene brings when it loads again.
        new GameObject("Exit").AddComponent<Exit>();
        // From the menu, escape quits exactly once instead of loading a scene.
        Assert.Equal(1, Quits(() => Run("press escape")));
    }

    [Fact]
    public void WebsiteButtonOpensTheAddress()
    {
        Load(0);
        Assert.Contains("OpenURL: https://website.example", Printed(() => Run("click Website")));
    }

    [Fact]
    public void LoadLevelOnlyLoadsLevelsWhileLivesRemain()
    {
        Load(2);
        // Indices 1 and 6 are both ignored here, and the scene stays 2 while lives remain.
        GameController.LoadLevel(1);
        GameController.LoadLevel(6);
        Engine.Frame();
        Assert.Equal(2, Scene);
        GameController.playerLives = 0;
        // With no lives left, any level request lands on the menu, scene 0.
        GameController.LoadLevel(3);
        Engine.Frame();
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void DifficultyOutOfRangeIsIgnored()
    {
        Load(1);
        // Only 2 takes; 7 and -1 leave both the static and the saved value at 2.
        Run("slide 2", "slide 7", "slide -1");
        Assert.Equal((2, 2), (GameController.gameDifficulty, PlayerPrefs.GetInt("GameDifficulty")));
    }

    [Fact]
    public void TablesAreNeutralOutOfRangeOrWithoutGameController()
    {
        Load(2);
        // Out-of-range indices 4 and -1 give the neutral 1 and "Medium".
        Assert.Equal((1f, 1f, 1f, "Medium"), (GameController.GetMassMultiplier(4), GameController.GetDragMultiplier(-1),
            GameController.GetAngularDragMultiplier(4), GameController.GetDifficultyName(4)));
        // Deactivating the controller makes even valid index 0 return the neutral values.
        Get("GameController").SetActive(false);
        Assert.Equal((1f, 1f, 1f, "Medium"), (GameController.GetMassMultiplier(0), GameController.GetDragMultiplier(0),
            GameController.GetAngularDragMultiplier(0), GameController.GetDifficultyName(0)));
    }

    [Fact]
    public void SavedSettingsReloadInMenuOnlyAndDefaultsStayWithoutKeys()
    {
        Load(0);
        Assert.Equal((1, "Player"), (GameController.gameDifficulty, GameController.playerName));
        // Saved difficulty 3 is read only when the menu loads: scene 2 keeps the 1 that Load set,
        // and scene 0 picks up 3.
        PlayerPrefs.SetInt("GameDifficulty", 3);
        Load(2);
        Assert.Equal(1, GameController.gameDifficulty);
        Load(0);
        Assert.Equal(3, GameController.gameDifficulty);
    }

    [Fact]
    public void BallPushesOnlyPastTheThresholdAndJumpsTwiceInTheAir()
    {
        Load(2, difficulty: 1);
        // Pressed directly so the key stays held through both waits: at difficulty 1 there is no
        // push after 1.2 s, and there is one by 1.6 s.
        Input.PressKey("w");
        Run("wait 1.2");
        Assert.Equal(0, Ball.velocity.z);
        Run("wait 0.4");
        Input.ReleaseKey("w");
        Assert.True(Ball.velocity.z > 0);

        Load(2, difficulty: 3);
        // After a jump and two more presses in the air, a fourth press leaves vertical speed
        // within 1% below its value, so no further jump was granted.
        Run("press space", "wait 0.5", "press space", "press space");
        float rising = Ball.velocity.y;
        Run("press space");
        Assert.InRange(Ball.velocity.y, rising * 0.99f, rising);

        // Still within the ground ray just after takeoff: no jump comes back until landing.
        Load(2, difficulty: 3);
        Run("press space", "press space");
        rising = Ball.velocity.y;
        Run("press space");
        Assert.InRange(Ball.velocity.y, rising * 0.99f, rising);
        // Setting the ball at y 0.5 counts as landing, so the next press jumps again and adds more
        // than 1 to vertical speed.
        Get("Ball").transform.position = new Vector3(0, 0.5f, 0);
        Run("press space");
        Assert.True(Ball.velocity.y > rising + 1);
    }

    [Fact]
    public void OnlyTheFirstDeathZoneExitCostsALifeAndOtherExitsNone()
    {
        Load(2);
        // Leaving the Goal costs nothing, and the two DeathZone exits together cost one life, 3 to
        // 2.
        Run("leave Goal");
        var deathZone = Get("DeathZone").GetComponent<Collider>();
        Get("Ball").SendMessage("OnTriggerExit", deathZone);
        Get("Ball").SendMessage("OnTriggerExit", deathZone);
        Assert.Equal(2, GameController.playerLives);
    }

    [Fact]
    public void GoalIgnoresWhatIsNotTheBall()
    {
        Load(2);
        // A non-ball collider entering the Goal loads nothing, and the scene is still 2 after a
        // frame.
        Get("Goal").SendMessage("OnTriggerEnter", Get("Floor").GetComponent<Collider>());
        Engine.Frame();
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void CameraHoldsItsHeightBelowTheMinimum()
    {
        Load(2);
        Run("wait 1");
        // With the ball dropped to -3, the camera's height stays near 2.
        Get("Ball").transform.position = new Vector3(0, -3, 0);
        Run("wait 1");
        Assert.InRange(Get("Camera").transform.position.y, 1.95f, 2.05f);
    }

    [Fact]
    public void TiltStopsAtTheMaximumAndIgnoresTheMouseUnlessEnabled()
    {
        Load(4);
        // Scene 4 has mouse tilting disabled, so the mouse leaves the floor level, while five
        // seconds of up arrow stop at 75 degrees.
        Run("mouse 0 5 1");
        Tilted(0);
        Run("hold up 5");
        Tilted(75);
    }
}
