// Stand-in for UnityEngine.SceneManagement.SceneManager: loading a scene clears the objects not kept across loads and builds the scene's objects from Assets/Scenes/<name>.prefab, if there is one.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            PlayerLoop.QueueSceneLoad(sceneName, mode == LoadSceneMode.Additive);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return PlayerLoop.QueueSceneLoad(sceneName, mode == LoadSceneMode.Additive);
        }
    }
}
