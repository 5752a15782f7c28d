// Stand-in for UnityEngine.SceneManagement (Unity engine): loading a scene by name, through the builder the host registered
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Holds only a name, unlike Unity's Scene.
    /// </summary>
    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName; }
        }
    }

    public static class SceneManager
    {
        // フレームの終わりに読み替える
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.activeScene);
        }
    }
}
