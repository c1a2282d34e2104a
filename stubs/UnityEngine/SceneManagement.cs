// Stand-in for the Unity engine (not Unity's code): the scene calls that src/ makes; Engine.Scene registers how each scene is built.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        public string name { get; }

        internal Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        /// <summary>The open scenes, DontDestroyOnLoad objects aside.</summary>
        public static int sceneCount => Engine.scenes.Count;

        public static Scene GetSceneAt(int index) => Engine.scenes[index];

        /// <summary>Closes every open scene, DontDestroyOnLoad objects aside, and opens this one.</summary>
        public static void LoadScene(string sceneName) => Engine.Open(sceneName, true);

        public static void LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.Open(sceneName, mode == LoadSceneMode.Single);

        /// <summary>Closes the scene and destroys its objects.</summary>
        public static void UnloadSceneAsync(string sceneName) => Engine.Close(sceneName);
    }
}
