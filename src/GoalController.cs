/*
 * When a Ball-tagged object enters this trigger, loads the build index given by the destination's
 * enum position.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoalController : MonoBehaviour
{
    /// <summary>
    /// The order sets the index: Menu is 0, Settings is 1, and Level1 to Level4 are 2 to 5.
    /// </summary>
    public enum GoalDestiny
    {
        Menu,
        Settings,
        Level1,
        Level2,
        Level3,
        Level4
    }

    [Header("Configuración de la Meta")]
    [SerializeField] private GoalDestiny goalDestiny;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ball"))
        {
            SceneManager.LoadScene((int)goalDestiny);
        }
    }
}
