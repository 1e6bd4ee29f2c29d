/*
 * Loads the "Main" scene asynchronously in single mode, replacing the current scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Startup : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(LoadAsyncScene());
    }

    IEnumerator LoadAsyncScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Main");

        // Yields a frame at a time until loading completes.
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
