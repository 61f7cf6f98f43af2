/*
 * Options panel that shows on/off icons for music and sound based on AudioManager state and
 * toggles them. Each switch uses the new state returned by AudioManager to choose both the icon
 * and the toggle sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour {

	public Image musicIcon;
	public Image soundIcon;

	void Start () {
		updateIconOnState(musicIcon, AudioManager.Instance.MusicOn);
		updateIconOnState(soundIcon, AudioManager.Instance.SoundOn);
	}

    void updateIconOnState(Image icon, bool isOn){
		if(isOn){
			icon.sprite = Resources.Load<Sprite>("Graphic Assets/icons/button_ok"); 
		}else{
			icon.sprite = Resources.Load<Sprite>("Graphic Assets/icons/button_no"); 
		}
	}

	void playSound(bool isOn)
	{
		 if (isOn)
			AudioManager.PlayOneShootAudio("toggleOn");
        else
			AudioManager.PlayOneShootAudio("toggleOff");
	}

	/// <summary>
	/// Updates the Image passed in, which need not be the musicIcon set at Start.
	/// </summary>
	public void SwitchMusicState(Image buttonImage){
        bool state = AudioManager.Instance.SwitchMusicState();
		updateIconOnState(buttonImage, state);
		playSound(state);
	}

	public void SwitchAudioState(Image buttonImage){
        bool state = AudioManager.Instance.SwitchSoundState();
		updateIconOnState(buttonImage, state);
		playSound(state);
	}
}
