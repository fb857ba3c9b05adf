/*
 * Plays the sound named by soundName through MediaPlayer; Trig simply calls Play.
 */
using UnityEngine;

public class SoundTrigger : MonoBehaviour {

    public string soundName;

    public void Play()
    {
        MediaPlayer.PlaySound(soundName);
    }

    public void Trig()
    {
        Play();
    }
}
