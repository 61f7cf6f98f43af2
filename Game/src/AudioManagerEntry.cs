/*
 * Gives components instance methods to call, and passes each call on to the static AudioManager
 * methods. Parallel and looping sounds go to the "Sound" channel.
 */
using UnityEngine;

public class AudioManagerEntry : MonoBehaviour {
    public void PlaySound (string soundName) {
        AudioManager.PlayOneShootAudio (soundName);
    }

    public void PlayClick () {
        // Plays the clip registered under the name "select".
        AudioManager.PlayOneShootAudio ("select");
    }

    public void PlayParallelSound (string soundName) {
        AudioManager.PlayParallel (soundName, "Sound");
    }

    public void PlayMainMusic (string clipName) {
        AudioManager.PlayMainMusic (clipName);
    }

    public void PlayParallelSoundLoop (string clipName) {
        AudioManager.PlayLoop (clipName, "Sound");
    }

    public void StopParallelSoundLoop (string clipName) {
        AudioManager.StopLoop (clipName, true);
    }
}
