/*
 * Keeps lives, difficulty and player name in static fields that persist across scene loads, and
 * raises events when lives or the name change. The per-difficulty physics tables live on an
 * instance, so the static getters look one up in the current scene. They fall back to neutral
 * values when no instance exists or the index is out of range. Difficulty and name are written to
 * PlayerPrefs on every change and read back in the first two scenes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public static int playerLives = 3;
    public static int gameDifficulty = 1;
    public static string playerName = "Player";

    /// <summary>
    /// Each is invoked with the new value after a change. Subscribers must remove themselves before
    /// they are destroyed, because static delegates outlive scenes.
    /// </summary>
    public static Action<int> ChangeLifeEvent;
    public static Action<string> ChangePlayerNameEvent;

    [SerializeField]
    [Header("Nombres de dificultad")]
    private string[] difficultyNames = { "Easy", "Medium", "Hard", "Extreme" };

    private float[] massMultipliers = { 0.8f, 1.0f, 1.5f, 2.5f };
    private float[] dragMultipliers = { 2.0f, 1.0f, 0.6f, 0.3f };
    private float[] angularDragMultipliers = { 1.5f, 1.0f, 0.8f, 0.5f };

    private void Start()
    {
        // Saved settings are loaded only in build indices 0 and 1.
        var currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
        if (currentSceneIndex == 0 || currentSceneIndex == 1)
        {
            LoadGameSettings();
        }
    }

    public static float GetMassMultiplier(int difficulty)
    {
        // Searches the loaded scene on every call. For example, Hard (2) returns 1.5, and with no
        // GameController present the result is 1.0.
        GameController gc = FindObjectOfType<GameController>();
        if (gc != null && difficulty >= 0 && difficulty < gc.massMultipliers.Length)
        {
            return gc.massMultipliers[difficulty];
        }
        return 1.0f;
    }

    public static float GetDragMultiplier(int difficulty)
    {
        GameController gc = FindObjectOfType<GameController>();
        if (gc != null && difficulty >= 0 && difficulty < gc.dragMultipliers.Length)
        {
            return gc.dragMultipliers[difficulty];
        }
        return 1.0f;
    }

    public static float GetAngularDragMultiplier(int difficulty)
    {
        GameController gc = FindObjectOfType<GameController>();
        if (gc != null && difficulty >= 0 && difficulty < gc.angularDragMultipliers.Length)
        {
            return gc.angularDragMultipliers[difficulty];
        }
        return 1.0f;
    }

    public static string GetDifficultyName(int difficulty)
    {
        GameController gc = FindObjectOfType<GameController>();
        if (gc != null && difficulty >= 0 && difficulty < gc.difficultyNames.Length)
        {
            return gc.difficultyNames[difficulty];
        }
        return "Medium";
    }

    public static void SetPlayerName(string playerNameInputValue)
    {
        // Null or empty input is stored as "Random", and the new name is announced and saved at
        // once.
        playerName = string.IsNullOrEmpty(playerNameInputValue) ? "Random" : playerNameInputValue;
        ChangePlayerNameEvent?.Invoke(playerName);
        SaveGameSettings();
    }

    public static void SetGameDifficulty(int difficultySliderValue)
    {
        // Values outside 0 to 3 are ignored, leaving the previous difficulty in place and nothing
        // saved.
        if (difficultySliderValue >= 0 && difficultySliderValue <= 3)
        {
            gameDifficulty = difficultySliderValue;
            SaveGameSettings();
        }
    }

    public static void InitializePlayerLives()
    {
        playerLives = 3;
    }

    public static void LoseLife()
    {
        playerLives--;
        ChangeLifeEvent?.Invoke(playerLives);

        // On the last life the count is clamped at zero, and LoadLevel then sends the player to
        // the main menu.
        if (playerLives <= 0)
        {
            playerLives = 0;
            LoadLevel(0);
        }
    }

    public static void SaveGameSettings()
    {
        PlayerPrefs.SetInt("GameDifficulty", gameDifficulty);
        PlayerPrefs.SetString("PlayerName", playerName);
        PlayerPrefs.Save();
    }

    public static void LoadGameSettings()
    {
        // A missing key keeps the current in-memory value, so a first run uses the field defaults.
        if (PlayerPrefs.HasKey("GameDifficulty"))
        {
            gameDifficulty = PlayerPrefs.GetInt("GameDifficulty");
        }

        if (PlayerPrefs.HasKey("PlayerName"))
        {
            playerName = PlayerPrefs.GetString("PlayerName");
        }
    }

    public static void LoadLevel(int levelIndex)
    {
        // Having no lives left overrides the requested index and returns to the menu.
        if (playerLives <= 0)
        {
            playerLives = 0;
            SceneManager.LoadScene("00_MainMenu");
            return;
        }

       
        // Only build indices 2 to 5 are loaded. Any other index with lives left does nothing.
        if (levelIndex >= 2 && levelIndex <= 5)
        {
            SceneManager.LoadScene(levelIndex);
            return;
        }
    }
}
