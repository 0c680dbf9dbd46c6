// Stands in for UnityEngine.SceneManagement: LoadScene clears the scene and runs the host's builder.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        /// <summary>At the end of the frame (at once outside a frame).</summary>
        public static void LoadScene(string name)
        {
            if (Engine.inFrame) Engine.pendingScene = name;
            else Engine.LoadSceneNow(name);
        }

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);
    }
}
