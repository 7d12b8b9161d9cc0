/*
 * Shows the saved player name and difficulty in the settings screen's field and slider, then sends
 * each finished name edit and each slider change back to GameController.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour
{
    [Header("Referencias de los controles")]
    [SerializeField]
    private TMP_InputField playerNameInput;

    [SerializeField]
    private Slider difficultySlider;

    void Start()
    {
        // Show the saved settings before listening, so showing them saves nothing.
        GameController.LoadGameSettings();
        playerNameInput.text = GameController.playerName;
        difficultySlider.value = GameController.gameDifficulty;

        playerNameInput.onEndEdit.AddListener(playerName => GameController.SetPlayerName(playerName));
        // The cast truncates: a slider value of 2.7 is passed on as 2.
        difficultySlider.onValueChanged.AddListener(difficulty => GameController.SetGameDifficulty((int)difficulty));
    }
}
