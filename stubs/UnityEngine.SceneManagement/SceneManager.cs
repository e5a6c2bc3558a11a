// Stand-in for Unity's SceneManager: loading a scene unloads the current scene's objects (not those kept with
// DontDestroyOnLoad) at the end of the frame and raises Host.SceneLoaded so that the host builds the new one.
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only by name here; Unity also loads by build index.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestScene(sceneName, true); }
    }
}
