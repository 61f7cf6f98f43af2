// The five scenes of the build, made in code: what the Unity scenes held. Each builder creates the
// objects its scripts look up, sets the values the scene would hold, and wires each public handler
// that no script calls to the Button (onClick) or animation event (Animator.AddEvent) that reaches it.
// Build order: 0 root, 1 menu, 2 single-player match, 3 team match, 4 loading.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    public static void RegisterAll()
    {
        SceneManager.Register(0, BuildRoot);
        SceneManager.Register(1, BuildMenu);
        SceneManager.Register(2, BuildSingleMatch);
        SceneManager.Register(3, BuildTeamMatch);
        SceneManager.Register(4, BuildLoading);
    }

    /// <summary>Scene 0: the managers kept across scenes; RootFSM then loads the menu.</summary>
    public static void BuildRoot()
    {
        // The notch overlay, kept alive by RootFSM on a tall (iPhone X) screen: bars over the
        // letterboxed top and bottom.
        GameObject notch = Make("exclusives185", null, false);
        notch.AddComponent<Canvas>();
        Pic("letterbox_top", notch.transform);
        Pic("letterbox_bottom", notch.transform);
        Make("Root").AddComponent<RootFSM>().exclusives185 = notch;

        DataManager data = Make("DataManager").AddComponent<DataManager>();
        string[] keys = Enum.GetNames(typeof(AchievementsKeyEnum));
        // One Google Play id per AchievementsKeyEnum value, in the enum's order.
        data.googleAchievement = Array.ConvertAll(keys, k => "gp_" + k.ToLowerInvariant());
        Make("LocalizationManager").AddComponent<LocalizationManager>();
        Make("SocialManager").AddComponent<SocialManager>();
        Make("AudioManager").AddComponent<AudioManager>();
    }

    /// <summary>Scene 4: the newspaper headline while the match scene loads on top.</summary>
    public static void BuildLoading()
    {
        Begin(null);
        GameObject root = Make("Loading");
        root.AddComponent<Canvas>();
        root.AddComponent<CanvasScaler>();
        GameplayLoadFSM load = root.AddComponent<GameplayLoadFSM>();
        clicker = root.AddComponent<AudioManagerEntry>();
        GameObject cam = Make("LoadingCamera", root.transform);
        load.sceneCamera = cam.AddComponent<Camera>();
        cam.AddComponent<MotionBlur>();

        GameObject paper = Make("newspaper", root.transform);
        load.loadingAnimator = Anim(paper);
        load.loadingTitle = Label("loading_title", paper.transform);
        load.loadingText1 = Loc("loading_text1", paper.transform, "LOADING_SP_LABEL0");
        load.loadingText2 = Loc("loading_text2", paper.transform, "LOADING_SP_LABEL1");
        // The continue prompt comes in with the loadContinue animation, once the match is loaded.
        Button go = Btn("continue", paper.transform, load.PlayerReady);
        go.gameObject.SetActive(false);
        ShowOn(load.loadingAnimator, go.gameObject, true, "loadContinue");

        Make("SceneLoader").AddComponent<AdditiveSceneLoader>();
    }

    // ---------------------------------------------------------------- helpers

    /// <summary>The scene's click-sound entry (null: buttons make no click) and its Buttons.</summary>
    static AudioManagerEntry clicker;
    static readonly List<Button> made = new List<Button>();

    static void Begin(AudioManagerEntry click)
    {
        clicker = click;
        made.Clear();
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        if (!active)
            go.SetActive(false);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    static LocalizedText Loc(string name, Transform parent, string key)
    {
        LocalizedText t = Add<LocalizedText>(name, parent);
        t.localizationKey = key;
        return t;
    }

    static Image Pic(string name, Transform parent, string sprite = null, bool active = true)
    {
        Image image = Add<Image>(name, parent, active);
        if (sprite != null)
            image.sprite = Resources.Load<Sprite>(sprite);
        return image;
    }

    /// <summary>A Button calling onClick; with click, the scene's "select" sound plays first.</summary>
    static Button Btn(string name, Transform parent, Action onClick, bool click = true)
    {
        Button b = Add<Button>(name, parent);
        AudioManagerEntry entry = clicker;
        if (click && entry != null)
            b.onClick.AddListener(entry.PlayClick);
        if (onClick != null)
            b.onClick.AddListener(() => onClick());
        made.Add(b);
        return b;
    }

    /// <summary>An Animator; given parameter names, it accepts only those (as its controller would).</summary>
    static Animator Anim(GameObject go, params string[] parameters)
    {
        Animator a = go.AddComponent<Animator>();
        foreach (string p in parameters)
            a.AddParameter(p);
        return a;
    }

    /// <summary>The animation started by each trigger shows (or hides) target.</summary>
    static void ShowOn(Animator animator, GameObject target, bool show, params string[] triggers)
    {
        foreach (string t in triggers)
            animator.AddEvent(t, 0f, () => target.SetActive(show));
    }

    static SerializedByteArray LoadMap(string path)
    {
        var map = Resources.Load<SerializedByteArray>(path);
        if (map == null)
        {
            Debug.LogError("missing asset " + path);
            map = ScriptableObject.CreateInstance<SerializedByteArray>();
            map.aiValues = new byte[50];
        }
        return map;
    }

    /// <summary>Runs an action at the object's Start: an animation event on a scene's entry state.</summary>
    class StartEvent : MonoBehaviour
    {
        public Action onStart;

        void Start()
        {
            if (onStart != null)
                onStart();
        }
    }
}
