/*
 * Persistent singleton for platform social services. It activates Google Play Games, signs the
 * local user in and owns the FacebookDealer. After StartAuthenticate succeeds,
 * ProcessAuthentication calls the caller's callback, loads achievement descriptions and then
 * achievements, and loads TOTAL_SCORE scores. Loaded scores and achievements are reconciled with
 * DataManager in both directions. Achievement updates go to GKAchievementReporter and to the
 * Google id looked up by enum index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;

public class SocialManager : MonoBehaviour {
    private static SocialManager _instance;
    public static SocialManager Instance => _instance;
    /// <summary>
    /// Facebook is usable only after Awake has created fbDealer.
    /// </summary>
    public static FacebookDealer Facebook => Instance.fbDealer;

    FacebookDealer fbDealer;

    /// <summary>
    /// SignIn sets Authenticated without touching IsAuthenticating and without calling any
    /// callback; only StartAuthenticate drives IsAuthenticating.
    /// </summary>
    public bool Authenticated { get; private set; }
    public bool IsAuthenticating { get; private set; }

    public IAchievement achiAndroid;

    Action<bool> authRequestCallback;

    void Awake()
    {
        _instance = this;
        fbDealer = new FacebookDealer();
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Authenticated = false;

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    public void SignIn()
    {
        Social.localUser.Authenticate((bool success) => {
            Authenticated = success;
        });
    }

    public void StartAuthenticate(Action<bool> callback)
    {
        // Returns without calling the callback when the user is already signed in or a sign-in is
        // in progress, so callers check Authenticated first, as Menu does.
        if (Authenticated || IsAuthenticating)
            return;


        Debug.Log("StartAuthenticate");
        authRequestCallback = callback;
        IsAuthenticating = true;

        Social.localUser.Authenticate(ProcessAuthentication);
    }

    void ProcessAuthentication(bool success) {
        Authenticated = success;
        IsAuthenticating = false;

        if (Authenticated) {
            Debug.Log("Authenticated, checking achievements");
        } else {
            Debug.Log("Failed to authenticate");
        }

        // On failure, the stored callback is not called and nothing is loaded.
        if (!Authenticated)
            return;

        if (authRequestCallback != null)
            authRequestCallback(Authenticated);

        Social.LoadAchievementDescriptions((aDescs) =>
            {
                foreach(IAchievementDescription aDesc in aDescs)
                {
                	Debug.Log(string.Format("{0} unachievedDescription : {1}", aDesc.id, aDesc.unachievedDescription));
                }

                // Achievements are loaded only after the descriptions arrive, inside this
                // callback.
                Social.LoadAchievements(ProcessLoadedAchievements);
            });

        Social.LoadScores("TOTAL_SCORE", ProcessLoadedScores);
    }

    void ProcessLoadedScores(IScore[] scores)
    {
        // The leaderboard holds every player's score; only the local user's is compared.
        scores = Array.FindAll(scores, s => s.userID == Social.localUser.id);
        if (scores.Length == 0)
        {
            Debug.Log("no scores found");
        }
        else
        {
            int dataTotalScore = DataManager.Instance.TotalScore;
            // Keeps the higher of the server and local totals. For example, server 500 and local
            // 420 sets local to 500, while server 300 and local 420 reports 420. Equal values do
            // nothing, and only the first matching entry is used.
            if (scores[0].value > dataTotalScore)
            {
                DataManager.Instance.TotalScore = (int)scores[0].value;
            }
            else if (scores[0].value < dataTotalScore)
            {
                Social.ReportScore(dataTotalScore, "TOTAL_SCORE", (reported) => { });
            }
        }
    }

    public void UpdateTotalScoreLeaderboard(int delta)
    {
        // The local total increases only inside the report callback, and the callback ignores the
        // reported flag, so it is added whether or not the report succeeded.
        Social.ReportScore(DataManager.Instance.TotalScore + delta, "TOTAL_SCORE", (reported) => {
            DataManager.Instance.TotalScore += delta;
        });
    }

    public void ShowLeaderboards(){
        Social.Active.ShowLeaderboardUI();
    }

	public void ShowAchievements(){
        Social.Active.ShowAchievementsUI();
    }

    void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        if (achievements.Length == 0) {
            Debug.Log("Error: no achievements found");
        }else
        {
            Debug.Log("Got " + achievements.Length + " achievements");
            DataManager dataManager = DataManager.Instance;

            int updateIndex = 0;
            // gameCenterAchievement won't be added to the player achievement list if it's not completed
            while (updateIndex < achievements.Length)
            {
                // A negative result means the local entry needs pushing. It is reported, then the
                // rest of the array, after this item, is processed in the callback, so reports go
                // out one at a time.
                if (dataManager.UpdateAchievement(achievements[updateIndex]) < 0){
                    dataManager.GetAchievement(achievements[updateIndex].id).ReportProgress((syncResult) =>{
                        // updateIndex does not change after the break, so the closure sees the
                        // reported item's index. For example, with 5 items and index 2 pending,
                        // the callback processes the last 2.
                        ProcessLoadedAchievements(achievements.SubArray<IAchievement>(updateIndex + 1, achievements.Length-updateIndex-1));
                    });

                    break;
                }

                updateIndex++;
            }
        }
    }

    public float UpdateAchievementProgressRelative(AchievementsKeyEnum key, float delta)
    {
        IAchievement achi = DataManager.Instance.GetAchievement(key.ToString());
        // Adds the delta with no clamp; completion fires when the total reaches or passes 100, at
        // the float precision of the delta, from below.
        achi.percentCompleted += delta;

        Debug.Log("UpdateAchievementProgressRelative " + achi.id + "[" + achi.percentCompleted + "]");

        // Fires once, on the crossing. For example, 90 plus 15 gives 105, and 105 minus 15 is 90,
        // below 100, so completion is reported. A later +15 gives 120 with 105 before it, so
        // nothing fires.
        if ((float)achi.percentCompleted >= 100.0f && (float)(achi.percentCompleted - delta) < 100.0f)
        {
            Debug.Log("Completed achi " + achi.id);
            AnalyticsManager.GotAchi(achi.id);
            UnityEngine.Social.ReportProgress(GetAndroidAchievement(key), 100.0, (success) =>
            {
            });
        }

        // A negative UpdateAchievement result skips the Game Center report.
        if (DataManager.Instance.UpdateAchievement(achi) >= 0)
        {
            Debug.Log("ReportAchievement REPORTING " + achi.id + " [" + achi.percentCompleted + "]");
            GKAchievementReporter.ReportAchievement(achi.id, (float)achi.percentCompleted, true);
        }

        return (float)achi.percentCompleted;
    }

    public float UpdateAchievementProgressAbsolute(AchievementsKeyEnum key, float total)
    {
        IAchievement achi = DataManager.Instance.GetAchievement(key.ToString());

        Debug.Log("UpdateAchievementProgressAbsolute " + achi.id);

        // Local progress only rises, but the Google report below always sends total, even when it
        // is lower than the stored value.
        if (total > achi.percentCompleted)
        {
            achi.percentCompleted = total;
            if (DataManager.Instance.UpdateAchievement(achi) >= 0){
                GKAchievementReporter.ReportAchievement(achi.id, (float)achi.percentCompleted, true);
            }
        }

        UnityEngine.Social.ReportProgress(GetAndroidAchievement(key), total, (success) =>
        {
        });

        return total;
    }

	public void ResetAchievements()
	{
		DataManager.Instance.ResetAchievements();
	}

	public void CompleteAllAchievements()
	{
        // Each achievement returned by DataManager is reported, and the result is ignored.
        List<IAchievement> achievements = DataManager.Instance.CompleteAllAchievements();
        foreach (IAchievement a in achievements)
        {
            a.ReportProgress((ok) => { });
        }
	}

	string GetAndroidAchievement(AchievementsKeyEnum key)
	{
		// Google ids are indexed by the enum's integer value, so googleAchievement must follow the
		// order of AchievementsKeyEnum.
		return DataManager.Instance.googleAchievement[(int)key];
	}
}
