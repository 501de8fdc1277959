// Stand-in for Unity's SceneManager and AsyncOperation (UnityEngine.SceneManagement): scene loads are deferred to the next frame and run the builder UnityPlayer holds for that name.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode) { UnityPlayer.RequestScene(sceneName, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            UnityPlayer.RequestScene(sceneName, op);
            return op;
        }
    }
}
