/*
 * When another script sets needRetrigger, this plays the intro clip once and schedules the
 * source's own clip to start exactly when the intro ends.
 */
using UnityEngine;

public class MusicLoop : MonoBehaviour {

    public AudioSource musicSource;
    public AudioClip musicStart;
    public static bool needRetrigger = false;

    void Update()
    {
        if (needRetrigger == true)
        {
            musicSource.PlayOneShot(musicStart);
            musicSource.PlayScheduled(AudioSettings.dspTime + musicStart.length);
            needRetrigger = false;
        }
    }
}
