/*
 * UI Text that takes its content from LocalizationManager by localizationKey, both at Start and
 * whenever UpdateLocalizationKey receives a different key, but only while the application is
 * playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : Text {

    public string localizationKey;

    protected override void Start()
    {
        base.Start();

        if (Application.isPlaying)
            text = LocalizationManager.LocalizedString(localizationKey);
    }

    public void UpdateLocalizationKey(string nLocKey)
    {
        if (!localizationKey.Equals(nLocKey))
        {
            localizationKey = nLocKey;
            if (Application.isPlaying)
                text = LocalizationManager.LocalizedString(localizationKey);
        }
    }
}
