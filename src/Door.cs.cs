/*
 * Plays the door's sound and drives its Animator. An unlocked door switches between open and shut
 * on each OpenDoor call and passes on the side index that CharacterScript wrote from the trigger's
 * name. A locked door only plays its closed clip.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    [SerializeField] private bool enabled1;
    [SerializeField] private bool closed;
    private bool opened;

    public int doorSideIndex;

    public AudioClip Closed;
    public AudioClip Opened;
    public AudioSource As;
    // Start is called before the first frame update
    void Start()
    {
        As = GetComponent<AudioSource>();
    }

    public void OpenDoor()
    {
        // The volume is read from the saved "Sound" setting on every use, so a changed setting
        // applies at the next press.
        As.volume = PlayerPrefs.GetFloat("Sound");
        if (closed == false)
        {
            As.clip = Opened;
            As.Play();
            // Toggling makes a second press close the door again.
            opened = !opened;
            GetComponent<Animator>().SetInteger("SideIndex", doorSideIndex);
            GetComponent<Animator>().SetBool("OpenDoor", opened);
        }
        else
        {
            As.clip = Closed;
            As.Play();
            Debug.Log("Door is Closed");
        }
    }
}
