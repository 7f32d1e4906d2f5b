/*
 * Plays audioAndSubs in order on its AudioSource, showing each subtitle for the length of its
 * clip. A step fires its event first when eventInStart is set, then moves to the next entry, which
 * starts by itself unless played is true; this lets Tutorial hold the sequence and resume it one
 * phrase at a time. The last entry fires its event and stops the source. Skip cuts everything
 * short and returns control through GameManager.ActiveGame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using System;

public class InnerVoice : MonoBehaviour
{
    [SerializeField]
    private GameObject Subs;
    private AudioSource AS;

    [HideInInspector]
    public int audioIndex;

    private GameManager gameManager;
    public bool played;

    [Header("Start Tutorial")]
    public List<AudioAndSubs> audioAndSubs = new List<AudioAndSubs>();

    private void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        AS = GetComponent<AudioSource>();
        // audioAndSubs must hold at least one entry, or this index throws.
        StartCoroutine("ChangeTutorialPhrase", audioAndSubs[audioIndex].audio);
    }

    IEnumerator ChangeTutorialPhrase(AudioClip Audio)
    {
        if (audioAndSubs[audioIndex].eventInStart == true)
        {
            audioAndSubs[audioIndex].Event.Invoke();
        }

        AS.clip = audioAndSubs[audioIndex].audio;

        AS.Play();

        Subs.GetComponent<Text>().text = audioAndSubs[audioIndex].sub;

        yield return new WaitForSeconds(AS.clip.length);

        Subs.GetComponent<Text>().text = string.Empty;

        if (audioIndex + 1 < audioAndSubs.Count)
        {
            audioIndex++;

            if (played == false)
                StartCoroutine("ChangeTutorialPhrase", audioAndSubs[audioIndex].audio);
        }
        else if (audioAndSubs[audioIndex].Event != null)
        {
            audioAndSubs[audioIndex].Event.Invoke();
            AS.Stop();
        }
    }
    public void Skip()
    {
        Subs.GetComponent<Text>().text = string.Empty;

        AS.Stop();
        StopAllCoroutines();
        gameManager.SkipButton.SetActive(false);
        gameManager.ActiveGame();
    }
}
