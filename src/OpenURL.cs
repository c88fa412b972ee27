/*
 * Opens an address in the system's default handler. Open uses the inspector url and logs a warning
 * when it is empty. OpenCustomURL takes the address as an argument and silently ignores null or
 * empty input.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenURL : MonoBehaviour
{
    [SerializeField] private string url = "https://example.com";

    public void Open()
    {
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
            Debug.Log("Открываю URL: " + url);
        }
        else
        {
            Debug.LogWarning("URL не указан!");
        }
    }

    public void OpenCustomURL(string customUrl)
    {
        if (!string.IsNullOrEmpty(customUrl))
        {
            Application.OpenURL(customUrl);
            Debug.Log("Открываю URL: " + customUrl);
        }
    }
}
