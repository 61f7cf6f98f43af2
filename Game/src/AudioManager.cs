using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single instance kept across scenes that plays the game's clips from Resources "Audio/<name>"
/// on AudioSources it adds to its own object. Every source belongs to a channel, "Sound" or
/// "Music", whose switch is stored by DataManager; nothing starts on a switched-off channel, and
/// what already plays is muted while its channel is off.
/// </summary>
public class AudioManager : MonoBehaviour {
    private const string soundChannel = "Sound";
    private const string musicChannel = "Music";
    private const float fadeDuration = 0.5f;

    private static AudioManager _instance;

    public static AudioManager Instance {
        get {
            return _instance;
        }
    }

    private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip> ();

    // Parallel sources are reused once they are done playing; each remembers the channel it
    // played last.
    private List<AudioSource> parallelSources = new List<AudioSource> ();
    private Dictionary<AudioSource, string> sourceChannels = new Dictionary<AudioSource, string> ();

    private AudioSource oneShotSource;

    private AudioSource backgroundSource;
    private float backgroundVolume = 1f;
    private bool backgroundMusicPlay;
    private bool stopOnFadeOut = true;
    private Coroutine backgroundFade;

    // One looping source per clip name; wantedLoops are the ones started and not stopped since,
    // which a channel switched back on resumes.
    private Dictionary<string, AudioSource> loopSources = new Dictionary<string, AudioSource> ();
    private HashSet<string> wantedLoops = new HashSet<string> ();
    private Dictionary<string, Coroutine> loopFades = new Dictionary<string, Coroutine> ();

    private Dictionary<string, AudioSource> standaloneSources = new Dictionary<string, AudioSource> ();

    void Awake () {
        // A second manager (the root scene built again) leaves the first one in charge.
        if (_instance != null && _instance != this) {
            Destroy (this);
            return;
        }

        _instance = this;
        DontDestroyOnLoad (gameObject);
    }

    void OnDestroy () {
        if (_instance == this) {
            _instance = null;
        }
    }

    public bool SoundOn {
        get { return DataManager.SoundEnabled; }
    }

    public bool MusicOn {
        get { return DataManager.MusicEnabled; }
    }

    /// <summary>
    /// Flips and stores the sound switch; sounds playing are muted or unmuted and wanted sound
    /// loops resume. Returns the new state.
    /// </summary>
    public bool SwitchSoundState () {
        bool state = !DataManager.SoundEnabled;
        DataManager.SoundEnabled = state;
        Debug.Log ("Sound " + (state ? "on" : "off"));

        if (oneShotSource != null) {
            oneShotSource.mute = !state;
        }

        applyChannelState (soundChannel, state);
        return state;
    }

    /// <summary>
    /// Flips and stores the music switch; music playing is muted or unmuted, and switched on, a
    /// wanted background music plays at full volume (it starts if it was asked for while the switch
    /// was off). Returns the new state.
    /// </summary>
    public bool SwitchMusicState () {
        bool state = !DataManager.MusicEnabled;
        DataManager.MusicEnabled = state;
        Debug.Log ("Music " + (state ? "on" : "off"));

        applyChannelState (musicChannel, state);

        if (backgroundSource != null) {
            backgroundSource.mute = !state;

            if (state && backgroundMusicPlay && backgroundSource.clip != null) {
                // A fade-out made while the switch was off (the credits) is not waited for.
                stopBackgroundFade ();
                backgroundVolume = 1f;
                backgroundSource.volume = 1f;
                if (!backgroundSource.isPlaying) {
                    backgroundSource.Play ();
                }
            }
        }

        return state;
    }

    /// <summary>
    /// Fades the background music to the value over a short time; the getter gives the value
    /// faded to. Reaching 0 while StopOnFadeOut holds stops the music (BackgroundMusicPlay is then
    /// false).
    /// </summary>
    public float BackgroundMusicVolume {
        get { return backgroundVolume; }
        set {
            backgroundVolume = value;
            startBackgroundFade (value, false);
        }
    }

    /// <summary>
    /// Whether a fade of the background music to 0 stops it; true by default. The credits turn
    /// it off to fade the music out and bring it back.
    /// </summary>
    public bool StopOnFadeOut {
        get { return stopOnFadeOut; }
        set { stopOnFadeOut = value; }
    }

    /// <summary>
    /// Whether background music is wanted. Setting false fades it out and stops it; setting true
    /// fades a playing one back in (PlayMainMusic starts a stopped one).
    /// </summary>
    public bool BackgroundMusicPlay {
        get { return backgroundMusicPlay; }
        set {
            backgroundMusicPlay = value;
            if (value) {
                backgroundVolume = 1f;
                if (backgroundSource != null && backgroundSource.isPlaying) {
                    startBackgroundFade (1f, false);
                }
            } else {
                backgroundVolume = 0f;
                startBackgroundFade (0f, true);
            }
        }
    }

    public void RegisterStandaloneAudioSource (AudioSource source, string key) {
        standaloneSources[key] = source;
    }

    public void DeregisterStandaloneAudioSource (string key) {
        standaloneSources.Remove (key);
    }

    /// <summary>
    /// False for an unknown key and for a source destroyed since it was registered.
    /// </summary>
    public bool TryGetStandaloneAudioSource (string key, out AudioSource source) {
        if (standaloneSources.TryGetValue (key, out source) && source != null) {
            return true;
        }

        standaloneSources.Remove (key);
        source = null;
        return false;
    }

    /// <summary>
    /// Loads a clip into the cache ahead of its first use.
    /// </summary>
    public static void LoadMusic (string clipName) {
        if (checkInstance ()) {
            _instance.getClip (clipName);
        }
    }

    /// <summary>
    /// A one-shot on the sound channel, over whatever else plays.
    /// </summary>
    public static void PlayOneShootAudio (string clipName) {
        if (!checkInstance () || !_instance.SoundOn) {
            return;
        }

        AudioClip clip = _instance.getClip (clipName);
        if (clip == null) {
            return;
        }

        if (_instance.oneShotSource == null) {
            _instance.oneShotSource = _instance.addSource ();
        }

        _instance.oneShotSource.mute = false;
        _instance.oneShotSource.PlayOneShot (clip);
    }

    /// <summary>
    /// Plays a sound on a free pooled source, over the others; the channel, "Sound" or "Music",
    /// says which switch mutes it.
    /// </summary>
    public static void PlayParallel (string clipName, string channel) {
        if (checkInstance ()) {
            _instance.playParallel (clipName, channel);
        }
    }

    /// <summary>
    /// Plays a music cue on a free pooled source, over the background music; the channel says
    /// which switch mutes it.
    /// </summary>
    public static void PlayMusicParallel (string clipName, string channel) {
        PlayParallel (clipName, channel);
    }

    /// <summary>
    /// Loops the clip as background music at full volume. The same clip already playing goes on
    /// (fading back in if it was fading out).
    /// </summary>
    public static void PlayMainMusic (string clipName) {
        if (!checkInstance ()) {
            return;
        }

        _instance.playMainMusic (clipName);
    }

    /// <summary>
    /// Loops the clip on a source of its own until StopLoop; a clip already looping goes on.
    /// </summary>
    public static void PlayLoop (string clipName, string channel) {
        if (checkInstance ()) {
            _instance.playLoop (clipName, channel);
        }
    }

    /// <summary>
    /// Stops a looping clip, at once or fading it out over a short time.
    /// </summary>
    public static void StopLoop (string clipName, bool fade) {
        if (checkInstance ()) {
            _instance.stopLoop (clipName, fade);
        }
    }

    static bool checkInstance () {
        if (_instance == null) {
            Debug.LogWarning ("AudioManager: no instance in the scene");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sources start only when asked, never on their own when the object is enabled.
    /// </summary>
    AudioSource addSource () {
        AudioSource source = gameObject.AddComponent<AudioSource> ();
        source.playOnAwake = false;
        return source;
    }

    bool isChannelOn (string channel) {
        return channel == musicChannel ? MusicOn : SoundOn;
    }

    AudioClip getClip (string clipName) {
        AudioClip clip;
        if (clips.TryGetValue (clipName, out clip)) {
            return clip;
        }

        clip = Resources.Load<AudioClip> ("Audio/" + clipName);
        if (clip == null) {
            Debug.LogWarning ("AudioManager: no clip Audio/" + clipName);
            return null;
        }

        clips[clipName] = clip;
        return clip;
    }

    void playParallel (string clipName, string channel) {
        if (!isChannelOn (channel)) {
            return;
        }

        AudioClip clip = getClip (clipName);
        if (clip == null) {
            return;
        }

        AudioSource source = null;
        foreach (AudioSource pooled in parallelSources) {
            if (!pooled.isPlaying) {
                source = pooled;
                break;
            }
        }

        if (source == null) {
            source = addSource ();
            parallelSources.Add (source);
        }

        sourceChannels[source] = channel;
        source.clip = clip;
        source.loop = false;
        source.volume = 1f;
        source.mute = false;
        source.Play ();
    }

    void playMainMusic (string clipName) {
        AudioClip clip = getClip (clipName);
        if (clip == null) {
            return;
        }

        backgroundMusicPlay = true;
        backgroundVolume = 1f;

        if (backgroundSource == null) {
            backgroundSource = addSource ();
            backgroundSource.loop = true;
        }

        if (backgroundSource.clip == clip && backgroundSource.isPlaying) {
            startBackgroundFade (1f, false);
            return;
        }

        stopBackgroundFade ();
        backgroundSource.Stop ();
        backgroundSource.clip = clip;
        backgroundSource.loop = true;
        backgroundSource.volume = 1f;
        backgroundSource.mute = !MusicOn;

        // With the music off the clip waits; switching the music on starts it.
        if (MusicOn) {
            backgroundSource.Play ();
        }
    }

    void startBackgroundFade (float target, bool forceStop) {
        stopBackgroundFade ();

        if (backgroundSource == null) {
            return;
        }

        backgroundFade = StartCoroutine (fadeBackground (target, forceStop));
    }

    void stopBackgroundFade () {
        if (backgroundFade != null) {
            StopCoroutine (backgroundFade);
            backgroundFade = null;
        }
    }

    /// <summary>
    /// StopOnFadeOut is read when the fade ends, so a change during the fade counts.
    /// </summary>
    IEnumerator fadeBackground (float target, bool forceStop) {
        AudioSource source = backgroundSource;
        float start = source.volume;
        float elapsed = 0f;

        while (elapsed < fadeDuration) {
            elapsed += Time.deltaTime;
            source.volume = Mathf.Lerp (start, target, elapsed / fadeDuration);
            yield return null;
        }

        source.volume = target;
        backgroundFade = null;

        if (target <= 0f && (forceStop || stopOnFadeOut)) {
            Debug.Log ("Background music stopped");
            source.Stop ();
            backgroundMusicPlay = false;
        }
    }

    void playLoop (string clipName, string channel) {
        AudioClip clip = getClip (clipName);
        if (clip == null) {
            return;
        }

        wantedLoops.Add (clipName);
        stopLoopFade (clipName);

        AudioSource source;
        if (!loopSources.TryGetValue (clipName, out source)) {
            source = addSource ();
            loopSources[clipName] = source;
        }

        sourceChannels[source] = channel;
        source.clip = clip;
        source.loop = true;
        source.volume = 1f;
        source.mute = !isChannelOn (channel);

        if (!source.isPlaying && isChannelOn (channel)) {
            source.Play ();
        }
    }

    void stopLoop (string clipName, bool fade) {
        wantedLoops.Remove (clipName);

        AudioSource source;
        if (!loopSources.TryGetValue (clipName, out source)) {
            return;
        }

        stopLoopFade (clipName);

        if (fade && source.isPlaying) {
            loopFades[clipName] = StartCoroutine (fadeOutLoop (clipName, source));
        } else {
            source.Stop ();
        }
    }

    void stopLoopFade (string clipName) {
        Coroutine running;
        if (loopFades.TryGetValue (clipName, out running)) {
            StopCoroutine (running);
            loopFades.Remove (clipName);
        }
    }

    IEnumerator fadeOutLoop (string clipName, AudioSource source) {
        float start = source.volume;
        float elapsed = 0f;

        while (elapsed < fadeDuration) {
            elapsed += Time.deltaTime;
            source.volume = Mathf.Lerp (start, 0f, elapsed / fadeDuration);
            yield return null;
        }

        source.Stop ();
        source.volume = 1f;
        loopFades.Remove (clipName);
    }

    /// <summary>
    /// Mutes or unmutes the pooled and looping sources of a channel; switched on, it resumes the
    /// loops still wanted there.
    /// </summary>
    void applyChannelState (string channel, bool on) {
        foreach (KeyValuePair<AudioSource, string> pair in sourceChannels) {
            if (pair.Value == channel) {
                pair.Key.mute = !on;
            }
        }

        if (!on) {
            return;
        }

        foreach (string clipName in wantedLoops) {
            AudioSource source = loopSources[clipName];
            if (sourceChannels[source] == channel && !source.isPlaying) {
                source.volume = 1f;
                source.Play ();
            }
        }
    }
}
