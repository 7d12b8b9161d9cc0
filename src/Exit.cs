using UnityEngine;
using UnityEngine.SceneManagement;

public class Exit : MonoBehaviour
{
    private void Awake()
    {
        // Survives scene loads so Escape works everywhere: in the main menu it quits, and in any
        // other scene it returns to the menu.
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Scene currentScene = SceneManager.GetActiveScene();
            if (currentScene.name == "00_MainMenu")
            {
                Application.Quit();
            }
            else
            {
                SceneManager.LoadScene("00_MainMenu");
            }
        }
    }
}
