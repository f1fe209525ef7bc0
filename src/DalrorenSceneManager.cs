/*
 * Switches scenes by loading the next one additively in the background, and only lets it activate
 * once the old content is gone. This object survives scene loads. The caller must run SwitchScene
 * as a coroutine, and it hands off to LoadNewScene when the load is ready. LoadNewScene hides
 * GameObjToDestroy for a frame, activates the new scene, destroys the old root objects and then
 * frees unused assets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class DalrorenSceneManager : MonoBehaviour {

    public GameObject GameObjToDestroy;

    // Use this for initialization
    void Start () {
        DontDestroyOnLoad (this.gameObject);
    }

    private void HideGameObjs(GameObject gObjsToHide) {
        gObjsToHide.SetActive (false);
    }
    
    public IEnumerator SwitchScene(string sceneToLoad, string sceneToUnload) {
        AsyncOperation loadNewScene = SceneManager.LoadSceneAsync (sceneToLoad, LoadSceneMode.Additive);

        loadNewScene.allowSceneActivation = false;

        // With allowSceneActivation false, Unity holds progress at 0.9, so this loop waits for the
        // load to be ready rather than finished.
        while (loadNewScene.progress < 0.9f) {
            yield return null;
        }

        StartCoroutine (LoadNewScene (loadNewScene, sceneToLoad));
    }

    private IEnumerator LoadNewScene(AsyncOperation loadNewScene, string sceneToLoad) {        
        bool unloaded = false;

        // Only these two scene names allow activation; for any other name the loaded scene stays
        // inactive.
        if (sceneToLoad == "HillTerrain2D") {
            while (!unloaded) {
                HideGameObjs (GameObjToDestroy);
                yield return null;

                loadNewScene.allowSceneActivation = true;
                Destroy (GameObjToDestroy);
                GameObjToDestroy = null;
                unloaded = true;
            }
        } else if (sceneToLoad == "MainMenuScene") {
            while (!unloaded) {
                HideGameObjs (GameObjToDestroy);
                yield return null;
                                                
                loadNewScene.allowSceneActivation = true;
                Destroy (GameObjToDestroy);
                GameObjToDestroy = null;
                unloaded = true;
            }
        }

        Destroy (GameObject.Find ("SceneRoot2"));
        AsyncOperation unloadCurrentSceneAssets = Resources.UnloadUnusedAssets ();
        while(!unloadCurrentSceneAssets.isDone) {
            yield return new WaitForEndOfFrame ();
        }
    }
}
