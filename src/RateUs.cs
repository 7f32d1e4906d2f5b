/*
 * Handles a rating prompt: Rate opens the store page, Rate and Never save RateUs as True, and each
 * choice hides the panel.
 */
using UnityEngine;

public class RateUs : MonoBehaviour
{
    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER&hl=ru");
        PlayerPrefs.SetString("RateUs", "True");
        this.gameObject.SetActive(false);
    }

    public void Later()
    {
        this.gameObject.SetActive(false);
    }

    public void Never()
    {
        PlayerPrefs.SetString("RateUs", "True");
        this.gameObject.SetActive(false);
    }
}
