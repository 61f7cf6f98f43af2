/*
 * Registers an AudioSource with the AudioManager singleton under a key when the object starts, and
 * removes that key when the object is destroyed.
 */
using UnityEngine;

public class AudioManagerStandaloneSource : MonoBehaviour {
    public AudioSource source;
    public string sourceKey;

    // Start is called before the first frame update
    void Start () {
        if (source == null) {
            source = GetComponent<AudioSource>();
        }

        // Falls back to the GameObject name, so the key used for registration is never empty.
        if (string.IsNullOrEmpty(sourceKey)) {
            sourceKey = name;
        }

        if (source != null) {
            AudioManager.Instance.RegisterStandaloneAudioSource (source, sourceKey);
        }
    }

    void OnDestroy () {
        // Deregistration runs whenever the key is non-null, even if Start found no source and
        // registered nothing.
        if (sourceKey != null) {
            AudioManager.Instance.DeregisterStandaloneAudioSource (sourceKey);
        }
    }
}
