/*
 * Drives the main menu: panel switching and slide animations, a notice shown once per version,
 * chapter selection gated on saved progress, and a scripted loading screen before the chapter
 * scene loads asynchronously. activePanel is the shared state: ChangePanel swaps it instantly,
 * Change slides a panel in and records it, and Back slides it out and restores MainPanel. Chapter
 * 2 opens only after GameManager.Win in chapter 1 stores the Hotel key; otherwise a notice offers
 * an ad only when ADS.CheckAds reports one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject PreviousNotFinishedWatchAds;
    [SerializeField]
    private Text PreviousNotFinishedText;

    [Header("Previous not finished")]
    private string PreviousNotFinishedTextWithAds = "You haven’t  finished  the  previous  chapter  yet \n  Finish  the  previois  chapter \n or \n Watch  an  ads  for  another  chance";
    private string PreviousNotFinishedTextWithoutAds = "You haven’t  finished  the  previous  chapter  yet \n  Finish  the  previois  chapter";

    public GameObject MainPanel;
    public GameObject ChaptersPanel;
    public GameObject OptionsPanel;
    public GameObject PreviosNotFinished;

    public GameObject AsyncLoader;
    public GameObject FadePanel;

    public Slider asyncLoadSlider;

    public Text version;
    public GameObject whatIsNewPanel;

    private GameObject activePanel;

    private AudioSource As;

    public int Id;

    private void Start()
    {
        As = Camera.main.GetComponent<AudioSource>();
        activePanel = MainPanel;

        // The notice shows whenever the saved Version differs from the displayed text, and
        // CloseWhatIsNewPanel saves that text, so it appears once per version string.
        if (PlayerPrefs.GetString("Version") != version.text)
        {
            whatIsNewPanel.SetActive(true);
        }
    }

    public void CloseWhatIsNewPanel()
    {
        PlayerPrefs.SetString("Version", version.text);
        whatIsNewPanel.SetActive(false);
    }

    public void ClickButton(GameObject MustChange)
    {
        StartCoroutine("Change", MustChange);
    }

    public void BackButton()
    {
        StartCoroutine("Back");
    }

    public void StartGame(int levelId)
    {
        switch (levelId)
        {
            case 1:
                StartCoroutine("StartGameCor", levelId);
                break;

            case 2:
                if (PlayerPrefs.GetInt("Hotel") == 1)
                {
                    StartCoroutine("StartGameCor", levelId);
                }
                else
                {
                    // Id keeps the requested chapter while the notice is shown.
                    Id = levelId;
                    PreviosNotFinished.SetActive(true);
                    PreviousNotFinished();
                }
                break;

            // Chapters 1 and 3 load with no progress check; other ids do nothing.
            case 3:
                StartCoroutine("StartGameCor", levelId);
                break;
        }
    }

    public void HidePanel(GameObject panel)
    {
        panel.SetActive(false);
    }
    
    public void ChangePanel(GameObject panel)
    {
        As.Play();
        activePanel.SetActive(false);
        panel.SetActive(true);
        activePanel = panel;
    }

    IEnumerator Change(GameObject MustChange)
    {
        // MoveTowards with a step of 1 moves each panel at most 1 unit per frame, 21 units over
        // the loop: a panel at x = 15 reaches 0, while one at x = 400 stops at x = 379.
        for (int i = 0; i < 21; i++)
        {
            MustChange.GetComponent<RectTransform>().position = Vector3.MoveTowards(MustChange.GetComponent<RectTransform>().position,
                new Vector3(0, MustChange.GetComponent<RectTransform>().position.y, MustChange.GetComponent<RectTransform>().position.z), 1);

            MainPanel.GetComponent<RectTransform>().position = Vector3.MoveTowards(MainPanel.GetComponent<RectTransform>().position,
                new Vector3(800, MainPanel.GetComponent<RectTransform>().position.y, MainPanel.GetComponent<RectTransform>().position.z), 1);
            yield return null;
        }

        activePanel = MustChange;
    }

    IEnumerator Back()
    {
        // Mirrors Change: the active panel slides toward x = -800 and MainPanel toward 0, with the
        // same 21-unit limit.
        for (int i = 0; i < 21; i++)
        {
            activePanel.GetComponent<RectTransform>().position = Vector3.MoveTowards(activePanel.GetComponent<RectTransform>().position,
                new Vector3(-800, activePanel.GetComponent<RectTransform>().position.y, activePanel.GetComponent<RectTransform>().position.z), 1);

            MainPanel.GetComponent<RectTransform>().position = Vector3.MoveTowards(MainPanel.GetComponent<RectTransform>().position,
                new Vector3(0, MainPanel.GetComponent<RectTransform>().position.y, MainPanel.GetComponent<RectTransform>().position.z), 1);
            yield return null;
        }

        activePanel = MainPanel;
    }

    IEnumerator StartGameCor(int levelID)
    {
        // MoveTowards caps alpha at 1, so from 0 the panel is opaque after 100 frames and the last
        // 50 frames just hold it.
        for (int i = 0; i < 150; i++)
        {
            FadePanel.GetComponent<Image>().color = new Color(0, 0, 0, Mathf.MoveTowards(FadePanel.GetComponent<Image>().color.a, 1, 0.01f));
            yield return null;
        }
        AsyncLoader.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        // The slider follows a fixed timetable, not the load operation: 0.5 + 1 + 1 + 1.3 + 2 =
        // 5.8 s pass before LoadSceneAsync starts.
        asyncLoadSlider.value = 0.1f;
        yield return new WaitForSeconds(1);

        asyncLoadSlider.value = 0.3f;
        yield return new WaitForSeconds(1);

        asyncLoadSlider.value = 0.6f;
        yield return new WaitForSeconds(1.3f);

        asyncLoadSlider.value = 0.8f;
        yield return new WaitForSeconds(2f);

        asyncLoadSlider.value = 0.9f;
        SceneManager.LoadSceneAsync(levelID);
    }

    private void PreviousNotFinished()
    {
        // Requires an ADS object in the scene; its CheckAds result decides whether the watch-ad
        // button and the longer text appear.
        ADS ads = FindObjectOfType<ADS>();
        if (ads.CheckAds())
        {
            PreviousNotFinishedWatchAds.SetActive(true);
            PreviousNotFinishedText.text = PreviousNotFinishedTextWithAds;
        }
        else
        {
            PreviousNotFinishedWatchAds.SetActive(false);
            PreviousNotFinishedText.text = PreviousNotFinishedTextWithoutAds;
        }
    }
}
