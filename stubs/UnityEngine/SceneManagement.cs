// Stand-in for the Unity engine (UnityEngine.SceneManagement, UnityEngine.AsyncOperation): scenes load and unload at the end of the frame.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        public bool allowSceneActivation { get; set; } = true;
        public float progress => progressValue;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
    }

    public static class SceneManager
    {
        /// <summary>
        /// A plain field here; Unity's sceneLoaded is an event, so here any code can assign or
        /// invoke it, not only add or remove handlers.
        /// </summary>
        public static UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => Engine.ActiveScene;
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneName, -1, mode, false);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(null, sceneBuildIndex, mode, false);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneName, -1, mode, true);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.QueueUnload(sceneName);
    }
}
