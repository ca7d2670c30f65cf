// Stand-in for Unity's engine (UnityEngine.SceneManagement): there are no scene files, so the host
// registers what each build index builds. Loading builds it at once, as Unity's loader would, and
// the AsyncOperation is done by the next frame; unloading destroys what it built.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        private readonly int _buildIndex;

        internal Scene(int buildIndex)
        {
            _buildIndex = buildIndex;
        }

        public bool isLoaded { get { return SceneManager.loaded.ContainsKey(_buildIndex); } }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> _builders = new Dictionary<int, Action>();
        internal static readonly Dictionary<int, List<GameObject>> loaded = new Dictionary<int, List<GameObject>>();

        /// <summary>
        /// For the host: what loading the scene of this build index builds.
        /// </summary>
        public static void Register(int buildIndex, Action build)
        {
            _builders[buildIndex] = build;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            HashSet<GameObject> before = new HashSet<GameObject>(GameObject.all);
            PlayerLoop.BeginLoad();
            _builders[sceneBuildIndex]();
            loaded[sceneBuildIndex] = GameObject.all.Where(go => !before.Contains(go) && go.transform.parent == null).ToList();
            Time.timeSinceLevelLoad = 0f;
            PlayerLoop.EndLoad();
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadScene(sceneBuildIndex);
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            List<GameObject> roots;
            if (loaded.TryGetValue(sceneBuildIndex, out roots))
            {
                loaded.Remove(sceneBuildIndex);
                foreach (GameObject root in roots)
                    Object.Destroy(root);
            }
            return new AsyncOperation();
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            return new Scene(buildIndex);
        }
    }
}
