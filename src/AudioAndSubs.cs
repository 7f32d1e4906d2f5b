/*
 * Serializable entries pairing a voice clip with subtitle text; AudioAndSubs can also carry an
 * event fired around playback.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

[Serializable]
public struct AudioAndSubs
{
    public AudioClip audio;
    public string sub;

    public bool eventInStart;

    public UnityEvent Event;
}

[Serializable]
public struct RandomAndSubs
{
    public AudioClip somebodyAudio;
    public string somebodySub;

    public AudioClip innerVoiceAudio;
    public string innerVoiceSub;
}
