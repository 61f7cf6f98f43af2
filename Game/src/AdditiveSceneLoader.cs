/*
 * Loads a scene by build index in additive mode through a coroutine. When loading ends, it passes
 * the index to the caller's callback and destroys its own GameObject, so each loader handles a
 * single load. Instance points at the loader that most recently ran Awake.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdditiveSceneLoader : MonoBehaviour {
    private static AdditiveSceneLoader _instance;

    public static AdditiveSceneLoader Instance {
        get {
            return _instance;
        }
    }

    void Awake () {
        _instance = this;
    }

    public void LoadScene (SceneRoot actualSceneRoot, int nextSceneId, Action<int> loadDoneCallback) {
        StartCoroutine (loadSceneSequence (actualSceneRoot, nextSceneId, loadDoneCallback));
    }

    /// <summary>
    /// Yielding the AsyncOperation pauses the coroutine until the scene has loaded. The callback
    /// then runs before Destroy removes the loader.
    /// </summary>
    private IEnumerator loadSceneSequence (SceneRoot actualSceneRoot, int nextSceneId, Action<int> loadDoneCallback) {
        AsyncOperation loadOp = SceneManager.LoadSceneAsync (nextSceneId, LoadSceneMode.Additive);

        yield return loadOp;

        loadDoneCallback.Invoke (nextSceneId);
        Destroy (gameObject);
    }
}
