/*
 * Boot step: when the iPhone X flag is set, enables exclusives185 and keeps it across scenes, then
 * loads build scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RootFSM : MonoBehaviour {
    public GameObject exclusives185;

	void Start () {
        if (DataManager.IsIphoneX)
        {
            exclusives185.SetActive(true);
            DontDestroyOnLoad(exclusives185.gameObject);
        }

		SceneManager.LoadScene(1);
	}
}
