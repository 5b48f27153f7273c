// Stand-in for Unity's SceneManager: loading a scene makes it the active one and restarts
// Time.timeSinceLevelLoad. There is no scene file: the objects already made stay.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene active;

        public static Scene GetActiveScene() => active;

        // A scene loaded by name alone has no build index here.
        public static void LoadScene(string sceneName) => Load(new Scene { name = sceneName, buildIndex = -1 });

        public static void LoadScene(int sceneBuildIndex) => Load(new Scene { name = string.Empty, buildIndex = sceneBuildIndex });

        private static void Load(Scene scene)
        {
            active = scene;
            Time.timeSinceLevelLoad = 0;
        }

        internal static void Reset() => active = default;
    }
}
