using UnityEngine;
using UnityEngine.SceneManagement;

public class Exit : MonoBehaviour
{
    private static Exit instance;

    private void Awake()
    {
        // Survives scene loads so Escape works everywhere: in the main menu it quits, and in any
        // other scene it returns to the menu. A copy from reloading its scene is destroyed.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (SceneManager.GetActiveScene().name == "00_MainMenu")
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
