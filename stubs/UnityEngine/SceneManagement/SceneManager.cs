// Stand-in for UnityEngine.SceneManagement.SceneManager: scenes hold nothing here; loading one clears the objects not kept across loads.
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
