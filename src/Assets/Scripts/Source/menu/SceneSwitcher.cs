/*
 * Holds the scene names and two loading helpers: a synchronous load by name, and a coroutine that
 * loads "<arg><scene>" asynchronously, for example LoadScene(levelSceneName, 4) loads "4_level".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SceneSwitcher : MonoBehaviour {

    public static string startSceneName = "first_scene";
    public static string mainMenuSceneName = "main_menu";
    public static string chooseSceneName = "choose_level_menu";
    public static string magazineSceneName = "magazine";
    public static string preloadSceneName = "pre_load_game";
    public static string levelSceneName = "_level";

    public static void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }
    public static IEnumerator LoadScene(string scene, int arg)
    {
            yield return SceneManager.LoadSceneAsync(arg + scene);
    }
}
