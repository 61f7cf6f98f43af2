// Stands in for Unity's AudioSource, the speaker: each clip that starts on a source that is not
// muted is printed as "audio CLIP on OBJECT". A clip that does not loop counts as playing for one
// second of game time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private const float ClipLength = 1f;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        /// <summary>As in Unity, the clip starts whenever the source is enabled (true by default).</summary>
        public bool playOnAwake = true;

        private bool playing;
        private float playStart;
        private float oneShotStart = float.NegativeInfinity;

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                    return false;
                return (playing && (loop || Within(playStart))) || Within(oneShotStart);
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source (" + name + ")");
                return;
            }
            if (clip == null)
                return;
            playing = true;
            playStart = Time.time;
            Announce(clip);
        }

        public void Stop()
        {
            playing = false;
            oneShotStart = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            oneShotStart = Time.time;
            Announce(clip);
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Announce(AudioClip started)
        {
            if (!mute)
                Host.Print("audio " + started.name + " on " + gameObject.name);
        }

        private static bool Within(float start)
        {
            float elapsed = Time.time - start;
            return elapsed >= 0f && elapsed < ClipLength;
        }
    }
}
