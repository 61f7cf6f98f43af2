using System.Collections.Generic;

/// <summary>
/// The game's analytics events: each call sends one custom event with the values its caller
/// passes. MatchEnd also carries the AI played and how many times the notebook was opened.
/// </summary>
public static class AnalyticsManager {

    /// <summary>
    /// Sent for a victory, a defeat or an abandoned match. The notebook count starts again from
    /// zero afterwards, so each match reports its own.
    /// </summary>
    public static void MatchEnd (bool singleplayer, string result, int winnerScore, int turnCounter, int scoreTeam1, int scoreTeam2, int winnerTeam) {
        ISMatchConfiguration config = ISMatchConfiguration.SharedInstance;

        send ("match_end", new Dictionary<string, object> {
            { "singleplayer", singleplayer },
            { "result", result },
            { "winner_score", winnerScore },
            { "turns", turnCounter },
            { "score_team1", scoreTeam1 },
            { "score_team2", scoreTeam2 },
            { "winner_team", winnerTeam },
            { "ai_index", config.AIIndex },
            { "notes_opened", config.NotesOpened }
        });

        config.NotesOpened = 0;
    }

    /// <summary>
    /// Sent at the end of each turn with the clue shown and the suspects released on it; gameOver
    /// is true when the turn ended by releasing the culprit.
    /// </summary>
    public static void ClueInfo (string clue, int releasedCount, bool gameOver) {
        send ("clue_info", new Dictionary<string, object> {
            { "clue", clue },
            { "released", releasedCount },
            { "game_over", gameOver }
        });
    }

    public static void FacebookShare () {
        send ("facebook_share", new Dictionary<string, object> ());
    }

    public static void CreditsOpened () {
        send ("credits_opened", new Dictionary<string, object> ());
    }

    public static void AlvetixLinkOpened () {
        send ("alvetix_link_opened", new Dictionary<string, object> ());
    }

    public static void GotAchi (string achievementId) {
        send ("got_achievement", new Dictionary<string, object> {
            { "achievement", achievementId }
        });
    }

    static void send (string eventName, Dictionary<string, object> eventData) {
        UnityEngine.Analytics.Analytics.CustomEvent (eventName, eventData);
    }
}
