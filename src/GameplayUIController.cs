/*
 * Drives the in-level HUD: the player name, three life icons, and the level title, subtitle and
 * controls hint. It draws the current static game state on start and redraws whenever
 * GameController raises its life or name events. It unsubscribes from those events on destroy.
 * Level text is chosen from the active scene's build index, and a large title is shown for a few
 * seconds before a coroutine hides it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameplayUIController : MonoBehaviour
{
    [Header("Elementos del Jugador")]
    [SerializeField] private TMP_Text playerNameText;
    [SerializeField] private Image[] lifeIcons = new Image[3];
    [SerializeField] private Sprite fullLifeSprite;
    [SerializeField] private Sprite emptyLifeSprite;

    [Header("Elementos del Nivel")]
    [SerializeField] private TMP_Text levelBigTitleText;
    [SerializeField] private float levelBigTitleTime = 5f;
    private Coroutine levelBigTitleHide;
    [SerializeField] private TMP_Text levelSmallTitleText;
    [SerializeField] private TMP_Text controlsText;

    private void Start()
    {
        // Subscribing before the first draw means any later change raised in this scene is caught.
        GameController.ChangeLifeEvent += DisplayLifeIcons;
        GameController.ChangePlayerNameEvent += DisplayPlayerName;
        DisplayPlayerName(GameController.playerName);
        DisplayLifeIcons(GameController.playerLives);
        DisplayLevelInfo();
    }

    private int GetCurrentLevelNumber()
    {
        // Build indices 2 to 5 map to levels 1 to 4, so index 3 yields level 2. Any other scene
        // yields 0, whose name, subtitle and controls are empty.
        int buildIndex = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
        if (buildIndex < 2 || buildIndex > 5)
            return 0;
        return buildIndex - 1;
    }

    private string GetLevelName(int levelNumber)
    {
        switch (levelNumber)
        {
            case 1: return "Amateur Golf";
            case 2: return "Frenare Aude";
            case 3: return "¡P*to laberinto!";
            case 4: return "Pinball";
            default: return "";
        }
    }

    private string GetLevelSubtitle(int levelNumber)
    {
        switch (levelNumber)
        {
            case 1: return "Reto 1/4: Instinto básico";
            case 2: return "Reto 2/4: La gravedad importa";
            case 3: return "Reto 3/4: Escapa o piérdete";
            case 4: return "Reto 4/4: No tocar!";
            default: return "";
        }
    }

    private string GetControlsText(int levelNumber)
    {
        switch (levelNumber)
        {
            case 1:
                // These are TextMeshPro rich-text strings: the second line is drawn at 80% size,
                // with key names in bold.
                return " Entra en el agujero " +
                    "\n <size=80%>Controles: <b>WASD</b> + <b>SPACE</b> </size>";
            case 2:
                return " Inclina la plataforma " +
                    "\n <size=80%> Controles: <b>CURSORES</b> </size>";
            case 3:
                return " Usa TODOS los recursos " +
                    "\n <size=80%> Controles: <b>WASD</b> + <b>SPACE</b> + <b>CURSORES</b> </size>";
            case 4:
                return " Atréteve con el ratón " +
                    "\n <size=80%> Controles: <b>WASD</b> + <b>SPACE</b> + <b>CURSORES</b> + <b>RATÓN</b> </size>";
            default:
                return "";
        }
    }

    private void DisplayPlayerName(string playerName)
    {
        playerNameText.text = string.IsNullOrEmpty(playerName) ? "Random" : playerName;
    }

    private void DisplayLifeIcons(int currentLives)
    {
        if (lifeIcons == null || lifeIcons.Length == 0)
            return;

        // Exactly three slots are written. With 2 lives the first two icons are full and the third
        // is empty, and 0 or fewer lives empties all three.
        lifeIcons[0].sprite = currentLives >= 1 ? fullLifeSprite : emptyLifeSprite;
        lifeIcons[1].sprite = currentLives >= 2 ? fullLifeSprite : emptyLifeSprite;
        lifeIcons[2].sprite = currentLives >= 3 ? fullLifeSprite : emptyLifeSprite;
    }

    private void DisplayLevelInfo()
    {
        // Nothing is shown unless all three text fields are assigned.
        if (levelBigTitleText == null || levelSmallTitleText == null || controlsText == null)
            return;

        int levelNumber = GetCurrentLevelNumber();
        string levelName = GetLevelName(levelNumber);
        string subtitle = GetLevelSubtitle(levelNumber);

        levelSmallTitleText.text = $"LEVEL {levelNumber} - {levelName} \n {subtitle}";

        if (controlsText == null)
            return;

        controlsText.text = GetControlsText(levelNumber);

        levelBigTitleText.text = $"LEVEL {levelNumber} - {levelName}";
        levelBigTitleText.gameObject.SetActive(true);
        // Stopping a pending hide restarts the countdown, so the big title stays up for the full
        // time after each call.
        if (levelBigTitleHide != null)
        {
            StopCoroutine(levelBigTitleHide);
        }

        levelBigTitleHide = StartCoroutine(HideLevelBigTitle());
    }

    private IEnumerator HideLevelBigTitle()
    {
        // Waits levelBigTitleTime seconds of scaled time, 5 by default.
        yield return new WaitForSeconds(levelBigTitleTime);
        
        if (levelBigTitleText != null)
        {
            levelBigTitleText.gameObject.SetActive(false);
        }
        // Clearing the handle records that no hide is pending.
        levelBigTitleHide = null;
    }

    private void OnDestroy()
    {
        // The events are static, so without this a destroyed HUD would still be called after the
        // scene changes.
        GameController.ChangeLifeEvent -= DisplayLifeIcons;
        GameController.ChangePlayerNameEvent -= DisplayPlayerName;
    }
}
