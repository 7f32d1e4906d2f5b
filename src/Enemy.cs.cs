/*
 * Drives a NavMesh chaser. Within 30 units of the player it heads straight for them and sets the
 * player's enemyIsAgred flag. Otherwise it wanders between random waypoints, picking a new one
 * when it comes within 2 units of its target or when a chased player gets beyond 30. Activated
 * switches it between stunned and active, and ActivatedCor delays activation by one second.
 * OnEnable resets its position, breath audio and agent each time it is re-enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{
    public NavMeshAgent navMesh;
    public bool isAgred;
    private Transform target;

    [SerializeField] private Vector3 startPosition;

    public bool actived;

    public float movementSpeed;
    [SerializeField] private Transform[] wayPoints = new Transform[0];

    [SerializeField] private Transform player;

    public AudioClip Dead;
    public AudioClip Breath;

    private void Awake()
    {
        // Called before navMesh is assigned. Activated fetches the agent itself, so every enemy
        // starts stunned and inactive.
        Activated(false);
        navMesh = this.GetComponent<NavMeshAgent>();
        navMesh.speed = movementSpeed;
        startPosition = transform.position;
        
    }

    private void OnEnable()
    {
        GetComponent<AudioSource>().clip = Breath;
        GetComponentInChildren<Camera>().enabled = false;
        if (GetComponent<AudioSource>().isPlaying == false)
        {
            GetComponent<AudioSource>().Play();
        }
        // Returns the enemy to its Awake position each time it is re-enabled, for example after a
        // death hid it.
        transform.position = startPosition;
        if (navMesh != null)
        {
            navMesh.enabled = true;
        }
    }

    void FixedUpdate()
    {
        if (actived)
        {
            if (Vector3.Distance(transform.position, player.transform.position) < 30 && navMesh)
            {

                navMesh.SetDestination(player.transform.position);
                isAgred = true;
                player.GetComponent<CharacterScript>().enemyIsAgred = true;
            }
            //Destination archived
            if (Vector3.Distance(transform.position, player.transform.position) > 30 && isAgred || target != null && Vector3.Distance(transform.position, target.transform.position) < 2)
            {
                player.GetComponent<CharacterScript>().enemyIsAgred = false;
                if (navMesh.enabled == true)
                    FindNewDest();
            }
        }
    }
    public void FindNewDest()
    {
        if (wayPoints.Length > 0)
        {
            // Integer Random.Range excludes the maximum, so any index from 0 to Length-1 can be
            // chosen. With no waypoints, the enemy heads for where the player is at that moment.
            target = wayPoints[Random.Range(0, wayPoints.Length)];
        }
        else
        {
            target = player;
        }
        navMesh.SetDestination(target.position);
        isAgred = false;
    }
    public void Activated(bool Active)
    {
        Debug.Log(Active);
        this.GetComponent<SphereCollider>().enabled = Active;
        this.GetComponentInChildren<Animator>().SetBool("IsStunned", !Active);
        
        if(Active == true)
        {
            GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("Sound");
            StartCoroutine("ActivatedCor");
        }
        else
        {
            // Deactivation takes effect at once, mutes the breath audio and cancels an activation
            // still waiting in ActivatedCor.
            StopCoroutine("ActivatedCor");
            actived = Active;
            GetComponent<NavMeshAgent>().enabled = Active;
            GetComponent<AudioSource>().volume = 0;
        }
    }

    IEnumerator ActivatedCor()
    {
        
        // The one-second delay gives the player a head start each time enemies wake or a stun
        // ends.
        yield return new WaitForSeconds(1);
        
        actived = true;
        GetComponent<NavMeshAgent>().enabled = true;
        FindNewDest();
        yield return null;
    }
}
