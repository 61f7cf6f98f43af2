/*
 * Singleton that turns the device language into a three-letter language key and serves localized
 * strings from a LocalizationMap asset. The map is loaded only on the first LocalizedString or
 * GetKeysWithRoot call, so Awake must already have run to set _instance and the key. A key missing
 * from the map resolves to itself.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class LocalizationManager : MonoBehaviour
{
    private static LocalizationManager _instance;
    public static LocalizationManager Instance => _instance;

    Dictionary<string, string> localization;
    string currentLanguageKey;

    private void Awake()
    {
        _instance = this;

        localization = null;

        // Any system language not listed below, including Unknown, becomes ENG. For example,
        // SystemLanguage.Czech becomes CZE, and Japanese becomes ENG.
        currentLanguageKey = Application.systemLanguage.ToString();
        if(currentLanguageKey.Equals("Italian"))                                // IT
            currentLanguageKey = "ITA";
        else if(currentLanguageKey.Equals("English"))                           // EN
            currentLanguageKey = "ENG";
        else if(currentLanguageKey.Equals("German"))                            // DE
            currentLanguageKey = "DEU";
        else if(currentLanguageKey.Equals("Spanish"))                           // ES
            currentLanguageKey = "SPA";
        else if(currentLanguageKey.Equals("French"))                            // FR
            currentLanguageKey = "FRA";
        else if(currentLanguageKey.Equals("Czech"))
            currentLanguageKey = "CZE";
        else if(currentLanguageKey.Equals("Dutch"))
            currentLanguageKey = "DUT";
        else 
            currentLanguageKey = "ENG";

        Debug.Log("System language is " + currentLanguageKey);
        
        DontDestroyOnLoad(gameObject);
    }

    public static string LocalizationID {
        get => _instance.currentLanguageKey;
    }

    static void loadMap(){
        LocalizationMap localizationMap = UnityEngine.Resources.Load<LocalizationMap>("ScriptableObjects/LocalizationMap");

        _instance.localization = new Dictionary<string, string>();
    
        List<string> localizedValues = localizationMap.LanguageValuesList(_instance.currentLanguageKey);
        
        Debug.Log("key count "+localizationMap.keys.Count);
        Debug.Log("localizedValues count "+localizedValues.Count);

        // Keys and values are paired by index, and the loop stops at the shorter list. Keys past
        // the language's value count are left out and later resolve to the key text itself. A
        // duplicate key makes Dictionary.Add throw partway through, leaving a partial map.
        for(int i=0; i < localizationMap.keys.Count && i < localizedValues.Count; i++){
            _instance.localization.Add(localizationMap.keys[i], localizedValues[i]);
        }
    }

    public static string LocalizedString(string key){
        if(_instance.localization == null)
            loadMap();

        if(_instance.localization.ContainsKey(key))
            return (_instance.localization[key]);

        return key;
    }

    public static string[] GetKeysWithRoot(string root){
        if(_instance.localization == null)
            loadMap();

        return _instance.localization.Keys.Where(k => k.StartsWith(root)).ToArray();
    }
}
