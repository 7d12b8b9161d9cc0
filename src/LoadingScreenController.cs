/*
 * Shows loading feedback: a status line that cycles through preset messages every two seconds, and
 * a helper that maps a raw progress value onto a slider and a percentage text. The panel starts
 * hidden and is shown only by that helper.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LoadingScreenController : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private Slider loadingProgressSlider;
    [SerializeField] private TMP_Text loadingPercentageText;
    [SerializeField] private TMP_Text loadingStatusText;
    [SerializeField] private GameObject loadingScreenPanel;

    [Header("Configuration")]
    [SerializeField]
    private string[] loadingMessages = {
        "Loading...",
        "Preparing levels...",
        "Loading physics...",
        "Initializing..."
    };

    private float messageDisplayTime = 0f;
    private int currentMessageIndex = 0;

    void Start()
    {
        // Ensure loading panel is hidden at start
        if (loadingScreenPanel != null)
        {
            loadingScreenPanel.SetActive(false);
        }

        Debug.Log("LoadingScreenController: Initialized for loading screens");
    }

    void Update()
    {
        // Update loading status message
        if (loadingStatusText != null)
        {
            messageDisplayTime += Time.deltaTime;
            // Elapsed time carries over between frames. With four messages, the text returns to
            // the first one after 8 s.
            if (messageDisplayTime >= 2f)
            {
                messageDisplayTime = 0f;
                currentMessageIndex = (currentMessageIndex + 1) % loadingMessages.Length;
                loadingStatusText.text = loadingMessages[currentMessageIndex];
            }
        }
    }

    private void UpdateLoadingProgress(float progress)
    {
        // Show loading panel if not already visible
        if (!loadingScreenPanel.activeSelf)
        {
            loadingScreenPanel.SetActive(true);
        }

        // Clamp progress between 0 and 1
        float clampedProgress = Mathf.Clamp01(progress / 0.9f);

        // Update progress slider
        if (loadingProgressSlider != null)
        {
            loadingProgressSlider.value = clampedProgress;
        }

        if (loadingPercentageText != null)
        {
            // The cast truncates rather than rounds, so 0.999 displays 99%.
            loadingPercentageText.text = $"{(int)(clampedProgress * 100)}%";
        }

        Debug.Log($"LoadingScreenController: Load progress: {clampedProgress * 100}%");
    }
}
