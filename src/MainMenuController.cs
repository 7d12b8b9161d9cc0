/*
 * Loads saved settings, then wires the main menu buttons to starting a game, opening settings or
 * quitting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    [Header("Referencias de los botones")]
    [SerializeField]
    private Button playGameButton;

    [SerializeField]
    private Button settingsButton;

    [SerializeField]
    private Button exitGameButton;

    void Start()
    {
        GameController.LoadGameSettings();

        playGameButton.onClick.AddListener(() => StartGame());
        settingsButton.onClick.AddListener(() => OpenSettings());
        exitGameButton.onClick.AddListener(() => QuitGame());
    }

    public void StartGame()
    {
        // Lives are reset before loading build index 2, the first level, because LoadLevel returns
        // a player with zero lives to the menu.
        GameController.InitializePlayerLives();
        GameController.LoadLevel(2);
    }

    public void OpenSettings()
    {
        SceneManager.LoadScene("01_Settings");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
