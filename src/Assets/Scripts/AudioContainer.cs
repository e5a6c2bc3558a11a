/*
 * Returns a clip picked at random from the list, each index equally likely; an empty list makes
 * GetAudio throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioContainer : MonoBehaviour
{
    public List<AudioClip> audio;
   
    public AudioClip GetAudio()
    {
        return audio[Random.Range(0, audio.Count)];
    }
}
