/*
 * Extends the audio entry with gameplay cues. It loads the game theme at start, picks one of two
 * clue stingers at random, and steps through numbered release and zoom clips with an index kept
 * per object.
 */
using System;
using UnityEngine;

public class GameplayAudioManagerEntry : AudioManagerEntry {
    public GameplayLogic logic;
    public SerializedByteArray genderMap;

    private System.Random rand;
    private int nextReleaseIndex;
    private int nextZoomIndex;

    // Start is called before the first frame update
    void Start () {
        rand = new System.Random ();
        nextReleaseIndex = 0;
        nextZoomIndex = 0;

        AudioManager.LoadMusic ("game_theme");
    }

    public void PlayEndTurn () {
        AudioManager.PlayMusicParallel ("m_end_turn", "Music");
    }

    public void PlayNewClue () {
        // rand.Next(2) returns 0 or 1, choosing between two clue clips.
        AudioManager.PlayParallel ("m_new_clue_" + rand.Next(2), "Music");
    }

    public void PlayRelease (FSMElement zoomImage) {
        // The sound suffix is the genderMap.aiValues entry for the character id that
        // MatchCharacterList holds at the zoom image's index. The music index wraps over 0 to 8,
        // so the tenth release plays m_release_0 again.
        AudioManager.PlayParallel ("release_" + genderMap.aiValues[logic.MatchCharacterList[zoomImage.index]], "Sound");
        AudioManager.PlayMusicParallel ("m_release_" + nextReleaseIndex, "Music");
        nextReleaseIndex = (nextReleaseIndex + 1) % 9;
    }

    public void PlayZoomIn () {
        AudioManager.PlayOneShootAudio ("zoomIn");
        AudioManager.PlayMusicParallel ("m_zoomIn_" + nextZoomIndex, "Music");
        // The index wraps over 0 to 7.
        nextZoomIndex = (nextZoomIndex + 1) % 8;
    }

    /// <summary>
    /// The flag is set before playing, so later calls skip starting the theme again.
    /// </summary>
    public void TryStartBackgroundMusic()
    {
        if(!AudioManager.Instance.BackgroundMusicPlay)
        {
            AudioManager.Instance.BackgroundMusicPlay = true;
            AudioManager.PlayMainMusic("game_theme");
        }
    }
}
