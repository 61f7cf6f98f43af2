/*
 * A singleton that survives scene loads and keeps settings and progress in PlayerPrefs: tutorial
 * flags, music and sound switches, total score, the set of characters used, and local copies of
 * achievement progress. Awake also turns off multi-touch and checks once for Android TV. Each
 * achievement is stored as two PlayerPrefs strings: its percent under the id and its last report
 * date under id + "_LRD". UpdateAchievement compares the incoming date with the stored one to
 * decide whether to overwrite. ResetAchievements and CompleteAllAchievements both walk the key
 * list of the AchievementsMap resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class DataManager : MonoBehaviour {
    private static DataManager _instance;
    private bool isAndroidTV;

    public static DataManager Instance {
        get {
            return _instance;
        }
    }

    public bool IsAndroidTV {
        get { return isAndroidTV; }
    }

    /// <summary>
    /// Round-trip date format, so a saved lastReportedDate parses back exactly with ParseExact and
    /// the invariant culture.
    /// </summary>
    private const string FMT = "O";

    public string[] googleAchievement;

    private readonly string serializeSeparator= "__$$__";

    /// <summary>
    /// Instance is assigned here, so it is null for any caller that runs before this object awakes.
    /// </summary>
    void Awake () {
        _instance = this;
        DontDestroyOnLoad (gameObject);
        Input.multiTouchEnabled = false;
        // The && short-circuits, so isAndroidTv and its Java calls run only on Android.
        isAndroidTV = Application.platform == RuntimePlatform.Android && isAndroidTv();
    }

    /// <summary>
    /// Flags are stored as 0/1 ints and default to 1, so tutorials stay on until turned off; any
    /// non-zero stored value reads as true.
    /// </summary>
    public bool GetTutorialEnabled (bool singleplayer) {
        if (singleplayer) {
            return Convert.ToBoolean (PlayerPrefs.GetInt ("T_SP_ON", 1));
        }

        return Convert.ToBoolean (PlayerPrefs.GetInt ("T_TP_ON", 1));
    }

    public void SetTutorialEnabled (bool singleplayer, bool enabled) {
        if (singleplayer) {
            PlayerPrefs.SetInt ("T_SP_ON", Convert.ToInt32 (enabled));
        } else {
            PlayerPrefs.SetInt ("T_TP_ON", Convert.ToInt32 (enabled));
        }
    }

    /// <summary>
    /// Static, so it can be read without the instance. It defaults to enabled, like SoundEnabled.
    /// </summary>
    public static bool MusicEnabled {
    	get {
    		return Convert.ToBoolean (PlayerPrefs.GetInt ("AUDIO_MUSIC_ON", 1));
    	}
    	set {
    		PlayerPrefs.SetInt ("AUDIO_MUSIC_ON", Convert.ToInt32 (value));
    	} 
    }

    public static bool SoundEnabled {
    	get {
    		return Convert.ToBoolean (PlayerPrefs.GetInt ("AUDIO_SOUND_ON", 1));
    	}
    	set {
    		PlayerPrefs.SetInt ("AUDIO_SOUND_ON", Convert.ToInt32 (value));
    	} 
    }

    public int TotalScore {
        get {
            return PlayerPrefs.GetInt ("LB_TOTAL_SCORE", 0);
        }
        set {
            PlayerPrefs.SetInt ("LB_TOTAL_SCORE", value);
        }
    }

    /// <summary>
    /// Keeps a string of '0'/'1' under "UCS" in which position i becomes '1' once character i is
    /// used. Positions are only ever set, never cleared, and indices beyond the string's length are
    /// ignored. For example, saving {0, 2} with nothing stored yields "101" followed by 47 zeros.
    /// </summary>
    public void SaveUsedCharacterSet (HashSet<int> usedCharacters) {
        // Returns early once every position is already '1', since nothing can change.
        if (PlayerUsedAllCharacters) {
            return;
        }

        // With a null default, GetString gives null for a missing key; both null and empty start a
        // fresh 50-character string of zeros.
        string encString = PlayerPrefs.GetString ("UCS", null);
        char[] encIndices = null;
        if (encString != null && !encString.Equals (string.Empty)) {
            encIndices = encString.ToCharArray ();
        } else {
            encIndices = new char [50];
            for (int i = 0; i < encIndices.Length; i++) {
                encIndices [i] = '0';
            }
        }

        for (int j = 0; j < encIndices.Length; j++) {
            if (usedCharacters.Contains (j)) {
                encIndices [j] = '1';
            }
        }

        PlayerPrefs.SetString ("UCS", new string (encIndices));
    }

    /// <summary>
    /// True only when a stored string exists and every character in it is '1'; a missing key gives
    /// false.
    /// </summary>
    public bool PlayerUsedAllCharacters {
        get {
            string encString = PlayerPrefs.GetString ("UCS", null);
            char[] encIndices = null;
            if (encString != null && !encString.Equals (string.Empty)) {
                encIndices = encString.ToCharArray ();
            } else {
                return false;
            }

            bool usedAll = true;
            for (int i = 0; i < encIndices.Length; i++) {
                usedAll = usedAll && encIndices [i] == '1';
            }

            return usedAll;
        }
    }

    /// <summary>
    /// Counts the '1' characters and divides by a fixed total of 50, so 10 used characters give 10
    /// / 50 * 100 = 20.
    /// </summary>
    public float AllCharactersPercentage {
        get {
            string encString = PlayerPrefs.GetString ("UCS", null);
            char[] encIndices = null;
            if (encString != null && !encString.Equals (string.Empty)) {
                encIndices = encString.ToCharArray ();
            } else {
                return 0f;
            }

            float usedTotal = 0f;
            for (int i = 0; i < encIndices.Length; i++) {
                if (encIndices [i] == '1') {
                    usedTotal += 1f;
                }
            }
            Debug.Log($"AllCharactersPercentage -- {usedTotal} --- {(usedTotal / 50f) * 100f}"); 
            return (usedTotal / 50f) * 100f;
        }
    }

    /// <summary>
    /// The percent is stored with up to four significant digits, so 66.6666 is saved as "66.67".
    /// </summary>
    public void SaveAchievement (IAchievement achi) {
        string serializedPerc = string.Format("{0:G4}", achi.percentCompleted);
        string serializedLRD = achi.lastReportedDate.ToString(DataManager.FMT);
        Debug.Log("Saving " + serializedPerc);
        PlayerPrefs.SetString(achi.id, serializedPerc);
        PlayerPrefs.SetString(achi.id  + "_LRD", serializedLRD);
    }

    /// <summary>
    /// Returns the comparison of the incoming date with the stored one and saves when the incoming
    /// date is later. Having no stored record counts as DateTime.MinValue, so any real incoming
    /// date then wins. An incoming MinValue also saves and returns 1. Equal or earlier real dates
    /// save nothing and return 0 or a negative value.
    /// </summary>
    public int UpdateAchievement (IAchievement achi) {
        Debug.Log ($"UpdateAchievement -- input storedDate -> {achi.lastReportedDate.ToLongTimeString()}");
        DateTime storedDate = GetLastReportDateForStoredAchievement (achi.id);
        int timeCompareRes = achi.lastReportedDate.CompareTo (storedDate);
        Debug.Log ($"COMPARE RES {timeCompareRes}");
        if (timeCompareRes > 0) {
            Debug.Log ($"UpdateAchievement -- SaveAchievement #1 -- {achi.id} [{achi.percentCompleted}]");
            this.SaveAchievement (achi);
        } else if (achi.lastReportedDate.CompareTo (DateTime.MinValue) == 0){
            Debug.Log ($"UpdateAchievement -- SaveAchievement #2 -- {achi.id} [{achi.percentCompleted}]");
            this.SaveAchievement (achi);
            return 1;
        } else if (timeCompareRes == 0) {
            if (achi.lastReportedDate.CompareTo (DateTime.MinValue) == 0){
                Debug.Log ($"UpdateAchievement -- SaveAchievement #3 -- {achi.id} [{achi.percentCompleted}]");
                this.SaveAchievement (achi);
                return 1;
            }
        }

        return timeCompareRes;
    }

    /// <summary>
    /// Builds a new achievement holding the id and the stored percent, or 0 when nothing is stored.
    /// The stored date is not read here; GetLastReportDateForStoredAchievement reads it.
    /// </summary>
    public IAchievement GetAchievement (string key) {
        IAchievement retVal = Social.CreateAchievement();
        retVal.id = key;


        string serializedPerc = PlayerPrefs.GetString(key);
        if(serializedPerc != null && !serializedPerc.Equals(string.Empty)) {
            Debug.Log($"Serialized value is {serializedPerc}");
            retVal.percentCompleted = double.Parse(serializedPerc);
        } else {
            Debug.Log($"ACHI is not serialized");
            retVal.percentCompleted = 0;
        }

        return retVal;    
    }

    /// <summary>
    /// A missing "_LRD" entry gives DateTime.MinValue, the earliest value for UpdateAchievement's
    /// comparison.
    /// </summary>
    public DateTime GetLastReportDateForStoredAchievement (string key) {
        string serializedLastReportDate = PlayerPrefs.GetString (key + "_LRD");
        if (serializedLastReportDate == null || serializedLastReportDate.Equals (string.Empty)) {
            Debug.Log ($"DateTime.MinValue {DateTime.MinValue.ToLongTimeString()}");
            return DateTime.MinValue;
        } else {
            Debug.Log ($"serializedLRD {serializedLastReportDate}");
            return DateTime.ParseExact (serializedLastReportDate, DataManager.FMT, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Clears the used-character string and both entries of each id listed in AchievementsMap;
    /// other PlayerPrefs keys are kept.
    /// </summary>
    public void ResetAchievements() {
        LocalizationMap keys = Resources.Load<LocalizationMap>("ScriptableObjects/AchievementsMap");
        PlayerPrefs.DeleteKey("UCS");
        foreach(var k in keys.keys) {
            Debug.Log($"Deleted {k}");
            PlayerPrefs.DeleteKey(k);
            PlayerPrefs.DeleteKey(k + "_LRD");
        }
    }

    /// <summary>
    /// Sets each listed achievement to 100 percent, passes it through UpdateAchievement, and
    /// returns all of them in map order.
    /// </summary>
    public List<IAchievement> CompleteAllAchievements() {
        List<IAchievement> achis = new List<IAchievement>();
        LocalizationMap keys = Resources.Load<LocalizationMap>("ScriptableObjects/AchievementsMap");
        foreach(var k in keys.keys) {
            IAchievement achi = GetAchievement(k);
            achi.percentCompleted = 100d;
            // The all-suspects achievement also marks all 50 characters as used, so that
            // PlayerUsedAllCharacters reads true afterwards.
            if (k.Equals (AchievementsKeyEnum.ACHI_ALL_SUSPECTS.ToString())) {
                HashSet<int> allCharacters = new HashSet<int>();
                for(int i=0; i < 50; i++) {
                    allCharacters.Add(i);
                }
                this.SaveUsedCharacterSet(allCharacters);
            }
            // The return value is discarded; whether anything is saved follows UpdateAchievement's
            // date comparison.
            this.UpdateAchievement(achi);
            achis.Add(achi);
        }

        return achis;
    }

    /// <summary>
    /// Reads the current UI mode type through the Android Java bridge and compares it with
    /// UI_MODE_TYPE_TELEVISION. The bridge is there on Android only.
    /// </summary>
    private bool isAndroidTv() {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass contextClass = new AndroidJavaClass("android.content.Context");
        AndroidJavaObject uiModeService = contextClass.GetStatic<AndroidJavaObject>("UI_MODE_SERVICE");
        AndroidJavaObject uiModeManager = currentActivity.Call<AndroidJavaObject>("getSystemService", uiModeService);

        int tvmode = uiModeManager.Call<int>("getCurrentModeType");

        AndroidJavaClass configurationClass = new AndroidJavaClass("android.content.res.Configuration");
        int UI_MODE_TYPE_TELEVISION = configurationClass.GetStatic<int>("UI_MODE_TYPE_TELEVISION");

        return UI_MODE_TYPE_TELEVISION == tvmode;
    }

    /// <summary>
    /// True when width/height is at most 0.51. For example, 1125x2436 gives about 0.462 and returns
    /// true, while 1080x1920 gives 0.5625 and returns false; any landscape screen returns false.
    /// </summary>
    public static bool IsIphoneX {
        get {
            return (float)Screen.width / (float)Screen.height <= 0.51f;
        }
    }
}
