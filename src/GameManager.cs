/*
 * Runs a chapter scene: on load it swaps two random soul pickups for the bonus objects, then
 * drives pause, restart, win and exit by switching the player, enemies, HUD objects and sounds.
 * ActiveGame and DiactiveGame are the shared switches each flow uses to give or take control.
 * Fades step an Image alpha by 0.01 per frame, which is about 100 frames or 1.7 s at the 60 fps
 * set in Awake. Winning stores chapter progress in PlayerPrefs for the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Enemies frozen by pause, stopped on win and re-enabled on restart.
    /// </summary>
    public Enemy[] enemyArray = new Enemy[0];
    /// <summary>
    /// Scene build index that RestartGame reloads and Win checks to choose the progress key.
    /// </summary>
    public int CurrentChapterID;
    [Header("Objects")]
    public GameObject[] deadVisibleOff = new GameObject[0];//Объекты, видимость которых меняется при ливле/смерти героя
    public GameObject FadePanel;//панель для анимации перезода
    public GameObject SoulsContainer;//контейнер для подсчета душ
    public GameObject minusHealthPanel;//панель минуса жизни при попадани
    public GameObject lookPanel;//движение камерой
    public GameObject loosePanel;//пропал
    public GameObject pausePanel;
    public GameObject pauseButton;
    public CharacterScript player;//ссылка на игрока
    public GameObject firstRoom;//стартовая комната
    public GameObject BonusOne;//зеленый жертвенный объект
    public GameObject BonusTwo;//черный жертвенный объект
    public GameObject exitDoor;//дверь выхода
    public Text counter;//счетчик душ
    public GameObject SkipButton;
    public GameObject additionalLifePanel;
    public GameObject radarToDoor;
    public GameObject rateUsPanel;

    public Transform exit;

    [HideInInspector]
    public bool doorIsOpen;//дверь открыта?

    public Image veinsImage;//вены при нехватке хп
    public GameObject[] healthIcons = new GameObject[3];//иконки сердечек
    public Text toBeContinued;//текст To be continued в конце 
    public GameObject openDoorButton;

    [Header("Options Objects")]
    public GameObject lookUpRotateToggle;
    public GameObject sensitivitySlider;
    public GameObject musicValueSlider;
    public GameObject soundValueSlider;

    [Header("Audio Souces")]
    public AudioSource[] SoundsArray = new AudioSource[0];//Звуковые эффекты
    public AudioSource InnerVoice;
    public AudioSource[] MusicArray = new AudioSource[0];//музыка

    [Header("Options")]
    public float sensitivity;
    public float musicValue;
    public float soundValue;

    public bool lookUpRotate;
    [Header("Character")]
    public int health;
    /// <summary>
    /// When set, Awake and FixedUpdate skip the player lookup, bonus placement and radar.
    /// </summary>
    [SerializeField]
    public bool isMainMenu;

    private void FixedUpdate()
    {
        if (isMainMenu == false)
        {
            // Only the exit's x and z are used; the height comes from the radar's first child.
            radarToDoor.transform.LookAt(new Vector3(exit.position.x, radarToDoor.transform.GetChild(0).position.y, exit.position.z));
        }
    }

    private void Awake()
    {
        Application.targetFrameRate = 60;

        if (isMainMenu == false)
        {
            player = FindObjectOfType<CharacterScript>();

            // Bonus objects are placed only when no object named Tutorial exists.
            if (!GameObject.Find("Tutorial"))
            {
                int i = UnityEngine.Random.Range(0, SoulsContainer.transform.childCount);
                Instantiate(BonusOne, SoulsContainer.transform.GetChild(i).position, Quaternion.identity);
                Destroy(SoulsContainer.transform.GetChild(i).gameObject);

                // Adding 1 plus Random.Range(0, n - 1) and wrapping by n picks a different child
                // when n is at least 2: with n = 5 and i = 3, an offset of 2 gives (3 + 1 + 2) % 5
                // = 1. The destroyed child still counts here because Destroy takes effect at the
                // end of the frame.
                i = (i + 1 + UnityEngine.Random.Range(0, SoulsContainer.transform.childCount - 1)) % SoulsContainer.transform.childCount;
                Instantiate(BonusTwo, SoulsContainer.transform.GetChild(i).position, Quaternion.identity);
                Destroy(SoulsContainer.transform.GetChild(i).gameObject);
            }
        }
    }

    public void PauseOn()
    {
        // Velocity is zeroed before the script is disabled so the body does not keep drifting
        // while paused.
        player.rb.velocity = Vector3.zero;
        player.enabled = false;

        for (int j = 0; j < enemyArray.Length; j++)//выключаем врагов
        {
            enemyArray[j].navMesh.speed = 0;
        }
        DiactiveGame(false);
        pausePanel.SetActive(true);
    }

    public void PauseOff()
    {
        player.enabled = true;
        lookPanel.SetActive(true);

        for (int j = 0; j < enemyArray.Length; j++)//включаем врагов
        {
            enemyArray[j].navMesh.speed = enemyArray[j].movementSpeed;
        }
        ActiveGame();
        pausePanel.SetActive(false);
    }

    public void Restart()
    {
        // The coroutine runs up to its first yield before returning, so player.ToStart runs before
        // firstRoom is enabled.
        StartCoroutine("RestartCor");
        firstRoom.SetActive(true);
    }
    public void RestartGame()
    {
        SceneManager.LoadScene(CurrentChapterID);
    }
    public void ToMainMenu(bool loose)
    {
        if (loose)
        {
            GameObject.Find("BlackPanelAlways").GetComponent<Image>().enabled = true;
        }
        // A large sibling index moves FadePanel last among its siblings, so it draws over the
        // other UI.
        FadePanel.transform.SetSiblingIndex(100);
        StartCoroutine("ToMMcor");
    }
    public void Win()
    {
        switch(CurrentChapterID)
        {
            case 1:

                // MainMenu unlocks chapter 2 only once this Hotel key is 1.
                PlayerPrefs.SetInt("Hotel", 1);
                break;

            case 2:
                // Hospital is stored only after Hotel, so the chapters unlock in order.
                if (PlayerPrefs.GetInt("Hotel") == 1)
                {
                    PlayerPrefs.SetInt("Hospital", 1);
                }
                break;
        }

        Debug.Log("Win");
        player.rb.velocity = Vector3.zero;
        player.vj.InputDirection = Vector3.zero;

        for (int j = 0; j < enemyArray.Length; j++)//выключаем врагов
        {
            enemyArray[j].Activated(false);
        }

        DiactiveGame(false);

        StartCoroutine("WinCor");
    }
    IEnumerator WinCor()
    {
        float alpha = 0;
        // After this fade the text fades in, holds for 3 s and fades out, and scene 0 loads 1 s
        // later.
        while (alpha <= 1)
        {
            FadePanel.GetComponent<Image>().color = new Color(0, 0, 0, alpha);
            yield return null;
            alpha += 0.01f;
        }

        alpha = 0;
        while (alpha <= 1)
        {
            toBeContinued.color = new Color(1, 1, 1, alpha);
            yield return null;
            alpha += 0.01f;
        }

        yield return new WaitForSeconds(3);

        alpha = 1;
        while (alpha >= 0)
        {
            toBeContinued.color = new Color(1, 1, 1, alpha);
            yield return null;
            alpha -= 0.01f;
        }

        yield return new WaitForSeconds(1);

        SceneManager.LoadScene(0);
    }
    IEnumerator ToMMcor()
    {
        DiactiveGame(false);

        float alpha = 0;
        while (alpha <= 1)
        {
            FadePanel.GetComponent<Image>().color = new Color(0, 0, 0, alpha);
            yield return null;
            alpha += 0.01f;
        }

        int random = UnityEngine.Random.Range(0, 100);
        // Random.Range(0, 100) yields 0 to 99, so 71 to 99 show an ad: 29 chances in 100.
        if (random > 70)
        {
            FindObjectOfType<ADS>().ShowAds(false);
        }

        yield return new WaitForSeconds(1);
        SceneManager.LoadScene(0);
    }
    IEnumerator RestartCor()
    {
        player.ToStart();

        float alpha = 0;
        while (alpha <= 1)
        {
            // The loose panel's third child fades to black before the panels hide; FadePanel then
            // fades from black to clear.
            loosePanel.transform.GetChild(2).GetComponent<Image>().color = new Color(0, 0, 0, alpha);
            yield return null;
            alpha += 0.01f;
        }

        loosePanel.SetActive(false);
        minusHealthPanel.SetActive(false);

        alpha = 1;
        while (alpha >= 0)
        {
            FadePanel.GetComponent<Image>().color = new Color(0, 0, 0, alpha);
            yield return null;
            alpha -= 0.01f;
        }
        Debug.Log("Fade Panel is clean");

        ActiveGame();
        Debug.Log("DeadVisibleOff objects ready");

        for (int i = 0; i < enemyArray.Length; i++)//включаем врагов
        {
            enemyArray[i].gameObject.SetActive(true);
            enemyArray[i].GetComponent<AudioSource>().loop = true;
        }
        Debug.Log("Enemies respawned");

        yield return null;
    }

    /// <summary>
    /// Gives control back: hides Skip, enables the player and every deadVisibleOff object, replays
    /// sources that are active and enabled, starts the first music track only if it is silent so it
    /// is not restarted, and refreshes the count. MusicArray needs at least one entry.
    /// </summary>
    public void ActiveGame()
    {
        SkipButton.SetActive(false);
        player.active = true;//вкл Персонажа
        for (int i = 0; i < deadVisibleOff.Length; i++)//Вкл остальное
        {
            deadVisibleOff[i].SetActive(true);
        }
        for (int i = 0; i < SoundsArray.Length; i++)//Вкл остальное
        {
            if (SoundsArray[i].isActiveAndEnabled == true)
            {
                SoundsArray[i].Play();
            }
        }
        if (MusicArray[0].isPlaying == false)
        {
            MusicArray[0].Play();
        }
        RecountSouls();
    }

    /// <summary>
    /// With OnlyHUD true the sound effects keep playing; otherwise every SoundsArray source is
    /// stopped.
    /// </summary>
    public void DiactiveGame(bool OnlyHUD)
    {
        for (int i = 0; i < deadVisibleOff.Length; i++)//Выкл остальное
        {
            deadVisibleOff[i].SetActive(false);
            player.active = false;//выкл Персонажа
        }
        if (OnlyHUD == false)
        {
            for (int i = 0; i < SoundsArray.Length; i++)
            {
                SoundsArray[i].Stop();
            }
        }
    }

    /// <summary>
    /// The counter shows how many children SoulsContainer still has.
    /// </summary>
    public void RecountSouls()
    {
        counter.text = SoulsContainer.transform.childCount.ToString();
        // doorIsOpen makes this run once: later recounts at zero do not re-trigger the animator or
        // the radar.
        if (SoulsContainer.transform.childCount == 0 && doorIsOpen == false)
        {
            exitDoor.GetComponent<Animator>().SetTrigger("OpenDoor");
            exitDoor.GetComponent<Animator>().SetInteger("SideIndex", 1);
            doorIsOpen = true;
            radarToDoor.SetActive(true);
        }
    }
}
