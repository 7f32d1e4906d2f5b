/*
 * Steps a tutorial along with InnerVoice. Next consumes the triggers list from the front, enabling
 * the following trigger and destroying the current one, then sets InnerVoice.played so the voice
 * plays only the phrase at its current index and waits. Advancing comes from a camera raycast
 * after Rotation or from a DoorOpenTutorial call armed by COD. The other public methods toggle
 * input, HUD, doors and enemies, and TutorialShow displays a panel for as long as the current clip
 * lasts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Tutorial : MonoBehaviour
{
    [Header("UI")]
    public GameObject TutorialUI;
    public GameObject handUI;

    private InnerVoice iv;

    private bool lookingTutorial;

    [Header("Tutorial Triggers")]
    public List<GameObject> triggers = new List<GameObject>();

     /// <summary>
     /// Starts true so DoorOpenTutorial does nothing until COD arms it; after one advance it is
     /// disarmed again.
     /// </summary>
     private bool canOpenDoor = true;

    private void Awake()
    {
        iv = FindObjectOfType<InnerVoice>();
    }

    public float GetAudioLeight()
    {
        float Lenght = iv.audioAndSubs[iv.audioIndex].audio.length;
        Debug.Log("AUDIO LENGHT: " + Lenght);

        return Lenght;
    }

    public void TutorialShow(GameObject TutorialPanel)
    {
        StartCoroutine("TutorialShowCor", TutorialPanel);
    }
    IEnumerator TutorialShowCor(GameObject TutorialPanel)
    {
        TutorialUI.SetActive(true);
        TutorialPanel.SetActive(true);

        // The panel stays for the current clip's length; the EventSystem is then re-enabled,
        // undoing DisableInput.
        yield return new WaitForSeconds(GetAudioLeight());

        TutorialUI.SetActive(false);
        TutorialPanel.SetActive(false);

        FindObjectOfType<EventSystem>().enabled = true;

        handUI.GetComponent<Animator>().SetBool("Played", false);
    }

    public void SetStateHud(int State)
    {
        handUI.GetComponent<Animator>().SetInteger("State", State);
    }

    public void ActivateHUD(GameObject UI)
    {
        UI.SetActive(true);
    }
    public void Movement()
    {
        FindObjectOfType<CharacterScript>().active = true;
    }
    public void Rotation()
    {
        lookingTutorial = true;
    }

    public void DoorOpenTutorial()
    {
        if (canOpenDoor == false)
        {
            Next();
            canOpenDoor = true;
        }
    }

    public void Next()
    {
        // triggers must not be empty; the second trigger is enabled before the first is removed,
        // so it becomes the new front.
        if(triggers.Count > 1)
            triggers[1].gameObject.SetActive(true);

        Destroy(triggers[0].gameObject);
        triggers.RemoveAt(0);
        FindObjectOfType<InnerVoice>().played = true;
        iv.StartCoroutine("ChangeTutorialPhrase", iv.audioAndSubs[iv.audioIndex].audio);
    }

    private void FixedUpdate()
    {
        if (lookingTutorial == true)
        {
            Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);

            RaycastHit hit;
            // Casts 100 units along the camera's view; the first hit tagged Tutorial ends the look
            // step and advances once.
            if (Physics.Raycast(ray, out hit, 100))
            {
                if (hit.collider.gameObject.tag == "Tutorial")
                {
                    lookingTutorial = false;
                    Next();
                }
            }
        }
    }

    public void Stop()
    {
        FindObjectOfType<InnerVoice>().played = true;
    }

    public void Resume()
    {
        FindObjectOfType<InnerVoice>().played = false;
    }

    public void DisableInput()
    {
        FindObjectOfType<EventSystem>().enabled = false;

        if (FindObjectOfType<VirtualJoystick>())
        {
            FindObjectOfType<VirtualJoystick>().ToZero();
        }
        if (FindObjectOfType<LookInput>())
        {
            FindObjectOfType<LookInput>().ToZero();
            FindObjectOfType<LookInput>().isDrag = false;
        }
    }

    public void ActivateDoor(Door component)
    {
        component.enabled = true;
    }

    public void COD()
    {
        canOpenDoor = false;
    }

    public void ActivateEnemy(Enemy enemy)
    {
        enemy.Activated(true);
    }

    public void DestroyObject(GameObject DestroyedObject)
    {
        Destroy(DestroyedObject);
    }

    public void stopCor()
    {
        // Stops only this component's coroutines, such as TutorialShowCor, not the phrase
        // coroutine that runs on InnerVoice.
        StopAllCoroutines();
    }
}
