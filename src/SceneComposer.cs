/*
 * Abstract base that loads each listed scene additively in order, one at a time, and skips scenes
 * already loaded. Each load is reported through OnSceneLoaded(string) from LateUpdate, and once
 * all are loaded OnSceneLoaded() reports the whole set. Subclasses override either hook.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public abstract class SceneComposer : MonoBehaviour
{
    [SerializeField]
    private string[] scenes;

    private string loadedSceneName;

    IEnumerator Start()
    {
        foreach (string sceneName in scenes)
        {
            Scene scene = SceneManager.GetSceneByName(sceneName);
            if (!scene.isLoaded)
            {
                SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            }

            yield return new WaitUntil(() => { return SceneManager.GetSceneByName(sceneName).isLoaded; });

            loadedSceneName = sceneName;
        }

        OnSceneLoaded();
    }

    protected virtual void OnSceneLoaded()
    {
        DebugUtils.Log(SceneManager.GetActiveScene().name + " loaded");
    }

    protected virtual void OnSceneLoaded(string sceneName)
    {
        DebugUtils.Log(sceneName + " loaded");
    }

    private void LateUpdate()
    {
        // The name is cleared after reporting so each load is reported once; a name recorded
        // before LateUpdate replaces any that has not been reported yet.
        if (!string.IsNullOrEmpty(loadedSceneName))
        {
            OnSceneLoaded(loadedSceneName);
            loadedSceneName = null;
        }
    }
}
