/*
 * Controls the first-person player. On PC it turns and moves the Rigidbody from the mouse and
 * keyboard, and on touch devices from VirtualJoystick and LookInput. It widens the map and the
 * camera view while the player moves, and tints the veins overlay as active enemies come near.
 * Trigger contacts drive the rest: door triggers arm the open-door button, pickups and bonuses are
 * used up, the exit wins, and touching an enemy starts Dead, which freezes the enemies and chains
 * into Fade. Fade takes a life and restarts, offers a rewarded ad, or shows the lose panel.
 * ToStart resets the player for a restart.
 */
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterScript : MonoBehaviour
{
    /// <summary>
    /// Gates all look and movement input in Update. The footstep audio still follows velocity when
    /// this is false.
    /// </summary>
    public bool active;
    [SerializeField]
    private Camera mainCam;
    [SerializeField]
    private Camera mapCam;

    [SerializeField] private float runSpeed;
    [SerializeField] private float walkSpeed;
    [SerializeField] private bool isPc;
    private GameManager gameManager;

    public VirtualJoystick vj;
    private LookInput li;
    [HideInInspector]
    public Rigidbody rb;
    /// <summary>
    /// Captured in Awake so that ToStart can return the player here after a death.
    /// </summary>
    private Vector3 startPosition;
    private Quaternion startRotation;

    /// <summary>
    /// Cleared on contact with an enemy, so that standing in a door trigger then hides the button.
    /// ToStart sets it back.
    /// </summary>
    private bool canOpen = true;

    /// <summary>
    /// Set by ADS after a finished rewarded ad. Once true, the next death skips losing a life and
    /// goes straight to the lose panel.
    /// </summary>
    public bool additionalLife;

    /// <summary>
    /// Holds the door object whose trigger the player is in. Door() opens it, so it must not be
    /// null when the button is pressed.
    /// </summary>
    public GameObject doorVariable;
    /// <summary>
    /// Written by each Enemy's FixedUpdate. It gates the veins effect in FixedUpdate.
    /// </summary>
    public bool enemyIsAgred;

    



    void Awake()
    {
        rb = GetComponent<Rigidbody>(); 
        vj = FindObjectOfType<VirtualJoystick>();
        li = FindObjectOfType<LookInput>();
        gameManager = FindObjectOfType<GameManager>();
        startPosition = transform.position;
        startRotation = transform.rotation;
    }
    private void Update()
    {
        if (active)
        {
            if (isPc)
            {
                // Mouse X turns the body and Mouse Y pitches only the camera, with the sign
                // flipped. The extra factor of 15 applies only to mouse input.
                transform.eulerAngles += Vector3.up * Time.deltaTime * gameManager.sensitivity * 15 * Input.GetAxis("Mouse X");
                mainCam.transform.eulerAngles += Vector3.right * Time.deltaTime * gameManager.sensitivity * 15 * Input.GetAxis("Mouse Y") * -1;
            }
            else
            {
                transform.eulerAngles += Vector3.up * Time.deltaTime * gameManager.sensitivity * li.deltaValue.x;
                // Touch pitch is applied only when the game's lookUpRotate option is on.
                if (gameManager.lookUpRotate)
                {
                    mainCam.transform.eulerAngles += Vector3.right * Time.deltaTime * gameManager.sensitivity * li.deltaValue.y * -1;
                }
            }
            float horiz;
            float virt;

            // calculate horizontal and vertical inputs
            if (isPc)
            {
                horiz = Input.GetAxis("Horizontal");
                virt = Input.GetAxis("Vertical");
            }
            else
            {
                horiz = vj.InputDirection.x;
                virt = vj.InputDirection.z;
            }

            // Velocity is set directly rather than added, so no momentum builds up. Both axes use
            // runSpeed, so diagonal input is faster: with horiz = virt = 1 and runSpeed 5, the
            // speed is about 7.07.
            rb.velocity = transform.forward * virt * runSpeed + transform.right * horiz * runSpeed;


            // A turn request from LookInput spins the player 180 degrees once and is then cleared.
            if (li.turn == true)
            {
                transform.eulerAngles += Vector3.up * 180;
                li.turn = false;
            }
        }
        

        // Footsteps loop while the speed is above 1 and stop otherwise, even while input is
        // inactive.
        if (rb.velocity.magnitude > 1)
        {
            if (GetComponent<AudioSource>().isPlaying == false)
            {
                GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            GetComponent<AudioSource>().Stop();
        }
        
    }
    void FixedUpdate()
    {
        gameManager.RecountSouls();
        // At speeds from 2 to 5.5, the map size eases toward 13 and the field of view toward 70.
        // Below 2 they ease back toward 8 and 60. The steps are 0.1 and 0.8 per fixed step, so
        // going from 8 to 13 takes 50 steps. Above 5.5 both stay where they are.
        if (rb.velocity.magnitude >= 2)
        {
            if (rb.velocity.magnitude <= 5.5 && mapCam.orthographicSize != 13)
            {
                mapCam.orthographicSize = Mathf.MoveTowards(mapCam.orthographicSize, 13, 0.1f);
                Camera.main.fieldOfView = Mathf.MoveTowards(Camera.main.fieldOfView, 70, 0.8f);
            }
        }
        else if (rb.velocity.magnitude < 2 && mapCam.orthographicSize != 8)
        {
            mapCam.orthographicSize = Mathf.MoveTowards(mapCam.orthographicSize, 8, 0.1f);
            Camera.main.fieldOfView = Mathf.MoveTowards(Camera.main.fieldOfView, 60, 0.8f);
        }


        //Effect with heart
        if (enemyIsAgred)
        {
            // Starts at 30, so only active enemies closer than 30 units can lower it. The overlay
            // is changed only when the nearest one is under 20.
            float distance = 30.0f;
            for (int i = 0; i < gameManager.enemyArray.Length; i++)
            {
                if (gameManager.enemyArray[i].actived == true)
                {
                    if (Vector3.Distance(gameManager.enemyArray[i].transform.position, transform.position) < distance)
                    {
                        distance = Vector3.Distance(gameManager.enemyArray[i].transform.position, transform.position);
                    }
                }
            }
            if(distance < 20)
            {
                // Alpha is 1 - distance/20: at 10 units it is 0.5, at 0 it is fully opaque, and it
                // nears 0 close to 20.
                gameManager.veinsImage.color = new Color(1, 1, 1, 1 - distance * 100 / 2000);
            }
        }
    }
    void OnTriggerStay(Collider col)
    {
        // Door triggers are children of the Door object. The child's name must parse as an integer
        // because Convert.ToInt32 throws otherwise, and that number becomes the door's side index
        // for its animation.
        if (col.CompareTag("Door") && col.GetComponentInParent<Door>().isActiveAndEnabled)
        {
            if (canOpen)
            {
                gameManager.openDoorButton.SetActive(true);
                col.GetComponentInParent<Door>().doorSideIndex = System.Convert.ToInt32(col.name);
                doorVariable = col.transform.parent.gameObject;
            }
            else
            {
                    gameManager.openDoorButton.SetActive(false);
                    col.GetComponentInParent<Door>().doorSideIndex = 0;
                    doorVariable = null;
                
            }
        }
    }
    void OnTriggerEnter(Collider col)
    {
        
        if (col.CompareTag("Pickable"))
        {
            // Hides the pickup's first two children at once and delays destruction by 0.3 s, so
            // its pickup sound starts before the object goes.
            col.transform.GetChild(0).gameObject.SetActive(false);
            col.transform.GetChild(1).gameObject.SetActive(false);
            col.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("Sound");
            col.GetComponent<AudioSource>().Play();
            Destroy(col.gameObject,0.3f);
        }

        if (col.GetComponent<Enemy>())
        {
            // Enemy contact blocks door use and starts Dead with the enemy that was touched.
            canOpen = false;
            StartCoroutine("Dead", col.gameObject);

        }

        if (col.GetComponent<Bonus>())
        {
            col.GetComponent<Bonus>().BonusPickUp();
            // Disabling the sphere collider prevents a second pickup while the bonus coroutine
            // keeps running on this object.
            col.GetComponent<SphereCollider>().enabled = false;
            Destroy(col.GetComponent<Bonus>().transform.GetChild(0).gameObject);
        }
        

        if (col.CompareTag("Exit"))
        {
            gameManager.Win();
        }
        // Tutorial triggers are handled only when a Tutorial exists, and each one is destroyed
        // after advancing it.
        if (FindObjectOfType<Tutorial>())
        {
            if (col.CompareTag("Tutorial"))
            {
                FindObjectOfType<Tutorial>().Next();
                Destroy(col.gameObject);
            }
        }
        
    }
    void OnTriggerExit(Collider col)
    {
        // Leaving the first room's trigger wakes every enemy. The trigger is then disabled so that
        // it cannot fire again.
        if(col.gameObject.name == "FirstRoomTrigger")
        {
            for (int i = 0; i < gameManager.enemyArray.Length; i++)
            {
                gameManager.enemyArray[i].Activated(true);
            }
            col.gameObject.SetActive(false);
        }
        if (col.CompareTag("Door"))
        {
            gameManager.openDoorButton.SetActive(false);

            doorVariable = null;
        }

    }
    /// <summary>
    /// Called by the open-door button. It opens whichever door doorVariable currently holds.
    /// </summary>
    public void Door()
    {
        doorVariable.GetComponent<Door>().OpenDoor();
    }

    void Exit()
    {
        rb.velocity = Vector3.zero;
        gameManager.ToMainMenu(false);
    }

    /// <summary>
    /// Zeroes both inputs, plays the catching enemy's death clip once, and switches to that enemy's
    /// camera and hit animation. It then stops every enemy's agent, hides all the others,
    /// deactivates the game and starts Fade after 0.9 s.
    /// </summary>
    IEnumerator Dead(GameObject enemy)
    {
        vj.ToZero();
        li.ToZero();
        enemy.GetComponent<AudioSource>().clip = enemy.GetComponent<Enemy>().Dead;
        enemy.GetComponent<AudioSource>().Play();
        enemy.GetComponent<AudioSource>().loop = false;
        rb.velocity = Vector3.zero;
        enemy.GetComponentInChildren<Camera>().enabled = true;
        
        enemy.GetComponentInChildren<Animator>().SetTrigger("Hit");
        



        for (int i = 0; i < gameManager.enemyArray.Length; i++)
        {
            gameManager.enemyArray[i].navMesh.enabled = false;
            gameManager.enemyArray[i].actived = false;
            gameManager.enemyArray[i].StopCoroutine("ActivatedCor");
            if(enemy!= gameManager.enemyArray[i].gameObject)
            {
                gameManager.enemyArray[i].gameObject.SetActive(false);
            }
        }
        gameManager.DiactiveGame(true);

        yield return new WaitForSeconds(0.9f);
        StartCoroutine("Fade", gameManager.FadePanel);
        yield return null;
    }
    IEnumerator Fade(GameObject FadePanel)
    {
        Debug.Log(PlayerPrefs.GetString("RateUs"));
        // Fades to black in steps of 0.01, which takes about 100 frames.
        for (float f = 0.0f; f <= 1.0f; f += 0.01f)
        {
            FadePanel.GetComponent<Image>().color = new Color(0, 0, 0, f);
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        // After the fade, the catching enemy is hidden too.
        for (int i = 0; i < gameManager.enemyArray.Length; i++)
        {
            gameManager.enemyArray[i].gameObject.SetActive(false);
        }
        gameManager.minusHealthPanel.SetActive(true);
        for (float f = 1.0f; f >= 0.0f; f -= 0.01f)
        {
            gameManager.minusHealthPanel.transform.GetChild(2).GetComponent<Image>().color = new Color(0, 0, 0, f);
            yield return null;
        }
        // Without an extra life, the last remaining heart is animated out and health drops: with
        // health 3, icon 2 is removed. If the extra life was already granted, the death goes
        // straight to the lose panel.
        if (additionalLife == false)
        {
            gameManager.healthIcons[gameManager.health - 1].GetComponent<Animator>().SetTrigger("StartDelete");
            gameManager.health--;
            yield return new WaitForSeconds(2f);
            for (float f = 0.0f; f <= 1.0f; f += 0.01f)
            {
                gameManager.minusHealthPanel.transform.GetChild(2).GetComponent<Image>().color = new Color(0, 0, 0, f);
                yield return null;
            }
            // Lives left means a restart. At zero lives, the ad offer or the lose panel follows.
            if (gameManager.health > 0)
            {
                gameManager.Restart();
            }
            else
            {
                ADS ad = FindObjectOfType<ADS>();

                // The extra-life panel appears only if a rewarded video is ready. Its child 0 fill
                // drains from 1 to 0 in steps of 0.001, about 1000 frames, which is the window to
                // watch the ad.
                if (ad.CheckAds())
                {
                    
                    gameManager.additionalLifePanel.SetActive(true);
                    yield return new WaitForSeconds(0.5f);
                    for (float f = 1.0f; f >= 0.0f; f -= 0.01f)
                    {
                        gameManager.minusHealthPanel.transform.GetChild(2).GetComponent<Image>().color = new Color(0, 0, 0, f);
                        yield return null;
                    }
                    for (float t = 1.0f; t >= 0.0f; t -= 0.001f)
                    {
                        gameManager.additionalLifePanel.transform.GetChild(0).GetComponent<Image>().fillAmount = t;
                        yield return null;
                    }
                    gameManager.additionalLifePanel.SetActive(false);

                    // A finished ad sets additionalLife and restarts through ADS, so the lose
                    // panel is skipped in that case.
                    if(additionalLife == false)
                    {
                        gameManager.loosePanel.SetActive(true);
                        for (float f = 1.0f; f >= 0.0f; f -= 0.01f)
                        {
                            gameManager.loosePanel.transform.GetChild(2).GetComponent<Image>().color = new Color(0, 0, 0, f);
                            yield return null;
                        }
                    }

                    
                }
                else
                {
                    gameManager.loosePanel.SetActive(true);
                    for (float f = 1.0f; f >= 0.0f; f -= 0.01f)
                    {
                        gameManager.loosePanel.transform.GetChild(2).GetComponent<Image>().color = new Color(0, 0, 0, f);
                        yield return null;
                    }

                    // Integer Random.Range returns 0 to 99, so values 71 to 99 show the rate
                    // panel, about 29% of losses, unless RateUs was saved as "True".
                    int rateUsPercentage = Random.Range(0, 100);
                    if (rateUsPercentage > 70 && PlayerPrefs.GetString("RateUs") != "True" )
                    {
                        gameManager.rateUsPanel.SetActive(true);
                    }
                }
            }
        }
        else
        {
            gameManager.loosePanel.SetActive(true);


            for (float f = 1.0f; f >= 0.0f; f -= 0.01f)
            {
                gameManager.loosePanel.transform.GetChild(2).GetComponent<Image>().color = new Color(0, 0, 0, f);
                yield return null;
            }

            int rateUsPercentage = Random.Range(0, 100);
            if (rateUsPercentage > 70 && PlayerPrefs.GetString("RateUs") != "True")
            {
                gameManager.rateUsPanel.SetActive(true);
            }
        }
        
        
    }
    /// <summary>
    /// Returns the player to the Awake pose, clears the veins overlay and allows door use again.
    /// </summary>
    public void ToStart()
    {
        transform.position = startPosition;
        this.transform.rotation = startRotation;
        gameManager.veinsImage.color = new Color(1, 1, 1, 0);
        canOpen = true;
    }
}
