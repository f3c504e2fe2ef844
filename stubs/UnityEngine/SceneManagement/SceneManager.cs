// Stand-in for UnityEngine.SceneManagement.SceneManager and Scene (engine host, not rebuilt): see README.md.
namespace UnityEngine.SceneManagement
{
    public sealed class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return EngineHost.activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }
    }

    public struct Scene
    {
        readonly string sceneName;
        /// <summary>
        /// Internal here; Unity's Scene exposes buildIndex as a public property.
        /// </summary>
        internal readonly int buildIndex;

        internal Scene(string name, int buildIndex)
        {
            sceneName = name;
            this.buildIndex = buildIndex;
        }

        public string name { get { return sceneName; } }
    }
}
