/*
 * Wraps the Facebook SDK to start it up and to share a match result link. If a share is asked for
 * before the SDK is ready, the caption is stored, shareAfter is set and FB.Init is called;
 * FacebookOnInitComplete then replays the share. shareCallback outlives that wait and is called
 * from FacebookShareCallback with the computed success flag.
 */
using System;
using UnityEngine;
using Facebook.Unity;

public class FacebookDealer
{
    /// <summary>
    /// shareAfter and shareAfterCaption are set by ShareMatchResult when FB is not yet initialised.
    /// FacebookOnInitComplete uses them up once.
    /// </summary>
    bool shareAfter;
    string shareAfterCaption;
    Action<bool> shareCallback;

    public FacebookDealer()
    {
        shareAfter = false;
        shareAfterCaption = string.Empty;
    }

    public void Init()
    {
        if (!FB.IsInitialized)
            FB.Init(FacebookOnInitComplete, FacebookOnHideUnity);
    }

    void FacebookOnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);

        FB.ActivateApp();

        // The flag is cleared before the replay, so one deferred request gives at most one share.
        // By then FB is initialised, so ShareMatchResult goes straight to shareResult.
        if (shareAfter)
        {
            shareAfter = false;
            ShareMatchResult(shareAfterCaption, shareCallback);
        }
    }

    void FacebookOnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    public void ShareMatchResult(string caption, Action<bool> callback)
    {
        // The callback is stored before the init check so the deferred path still reports to this
        // caller. A second call before init completes replaces both the callback and the caption.
        shareCallback = callback;

        Debug.Log("ShareMatchResult");

        if (!FB.IsInitialized)
        {
            shareAfterCaption = caption;
            shareAfter = true;
            Debug.Log("Calling FB.Init");
            FB.Init(FacebookOnInitComplete, FacebookOnHideUnity);
        }
        else
        {
            shareResult(caption);
        }
    }

    void shareResult(string caption)
    {
        FB.ShareLink(
            new System.Uri("http://www.games-publisher.example/app-unusual-suspect"), 
            LocalizationManager.LocalizedString("SHARE_SP_LINK_NAME"), 
            caption,
            new System.Uri("http://www.studio.example/products/insoliti/is_preview.jpg"), 
            FacebookShareCallback);
    }

    void FacebookShareCallback(IShareResult sResult)
    {
        bool success = !sResult.Cancelled && !sResult.ResultDictionary.ContainsKey("didComplete")
            && (sResult.Error == null || sResult.Error.Equals(string.Empty));

        if (success)
            AnalyticsManager.FacebookShare();

        if (shareCallback != null)
            shareCallback(success);
    }
}
