/*
 * Opens the serialized url through Application.OpenURL when OpenWebsite is called.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
    [SerializeField]
    private string url = "https://website.example";

    public void OpenWebsite() {
        Application.OpenURL(url);
    }
}
