/*
 * Each time the object is enabled, sets the source to 0.3 volume and plays one random clip from
 * the container, or mutes it while GameParametrs.ISEFFECT is false.
 */
using UnityEngine;

public class AudioEffectManager : MonoBehaviour
{
    public AudioContainer container;
    public AudioSource source;

    private void OnEnable()
    {
        source.volume = 0.3f;
        if (GameParametrs.ISEFFECT)
        {
            source.mute = false;
            source.clip = container.GetAudio();
            source.Play();
        } else
        {
            source.mute = true;
        }
    }
}
