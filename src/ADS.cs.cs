/*
 * Initializes Unity Ads when the platform supports it, reports whether a rewarded video is ready,
 * and shows either a rewarded video or a plain video. Only rewarded views call back. A finished
 * view either starts the game through the main menu or grants the extra life and restarts the
 * level. Skipped and failed views are only logged.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ADS : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize("YOUR_GAME_ID", false);
        }
    }

    public bool CheckAds()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public void ShowAds(bool rewarded)
    {
        if (rewarded == true)
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                // The callback is attached only to rewarded views, so a plain video never reaches
                // HandleShowResult.
                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show("rewardedVideo", options);
            }
        }
        else
        {
            if (Advertisement.IsReady("video"))
            {
                Advertisement.Show("video");
            }          
        }
    }
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // A GameManager must exist in the scene. In the menu, the MainMenu's StartGameCor
                // coroutine is started with that menu's Id.
                if (FindObjectOfType<GameManager>().isMainMenu)
                {
                    if (FindObjectOfType<MainMenu>())
                    {
                        FindObjectOfType<MainMenu>().StartCoroutine("StartGameCor", FindObjectOfType<MainMenu>().Id);
                    }
                }
                else
                {
                    //Additional Life

                    FindObjectOfType<CharacterScript>().additionalLife = true;
                    // GetComponent requires ADS to sit on the same GameObject as GameManager.
                    // Hiding the panel here also lets Fade's countdown skip the lose panel once it
                    // ends.
                    GetComponent<GameManager>().additionalLifePanel.SetActive(false);
                    GetComponent<GameManager>().Restart();
                }
                
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
