// Stand-in of the Unity engine, not Unity's code: the scene build list and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// A load takes effect at the start of the next frame: the old scene's objects are destroyed, the
    /// new one is built whole, then its scripts get Awake. An async load reaches 0.9 over three frames
    /// and is loaded on the next.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>The build list, filled by the host: scene i is built by buildList[i].</summary>
        public static readonly List<Action> buildList = new List<Action>();

        private static int activeIndex = -1, pendingIndex = -1;
        private static AsyncOperation operation;

        public static Scene GetActiveScene() => new Scene {buildIndex = activeIndex};

        public static void LoadScene(int sceneBuildIndex)
        {
            if (InBuildList(sceneBuildIndex))
                pendingIndex = sceneBuildIndex;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) =>
            InBuildList(sceneBuildIndex) ? operation = new AsyncOperation {sceneBuildIndex = sceneBuildIndex} : null;

        private static bool InBuildList(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < buildList.Count)
                return true;
            Debug.LogError("Scene with build index " + sceneBuildIndex +
                           " couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        internal static void LoadPending()
        {
            if (pendingIndex < 0)
                return;
            foreach (var go in GameObject.all.ToList())
                Object.Destroy(go);
            activeIndex = pendingIndex;
            pendingIndex = -1;
            GameObject.loading = true;
            buildList[activeIndex]();
            GameObject.loading = false;
            GameObject.Wake(GameObject.all.ToList());
            if (operation == null)
                return;
            operation.isDone = true;
            operation = null;
        }

        internal static void AdvanceAsync()
        {
            if (operation == null)
                return;
            if (operation.progress >= .9f)
                pendingIndex = operation.sceneBuildIndex;
            else
                operation.progress = Math.Min(.9f, operation.progress + .3f);
        }
    }
}
