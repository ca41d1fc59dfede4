// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and the two-argument
// UnityEngine.Events.UnityAction (Unity engine), plain, for running the game without Unity. Scenes are
// not files here: LoadScene destroys every object not kept by DontDestroyOnLoad (OnDisable/OnDestroy
// run), makes the named scene active and raises sceneLoaded, whose handlers build the scene in code.
// As in Unity the load is not immediate: asked for during a frame, it takes effect at the end of that
// frame; asked for between frames (a handler the host calls), at the start of the next one.
// Stubs.Runner.Boot loads the first scene at once.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name { get { return sceneName; } }
    }

    public class SceneManager
    {
        private static string active;
        private static string pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene(active);
        }

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        // The frame loop: a load asked for before or during the frame.
        internal static void LoadPending()
        {
            if (pending == null)
                return;
            string name = pending;
            pending = null;
            Load(name);
        }

        internal static void Load(string sceneName)
        {
            Engine.DestroyScene(false);
            active = sceneName;
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers != null)
                handlers(new Scene(sceneName), LoadSceneMode.Single);
        }

        // Runner.Boot: no scene, no handler.
        private static void ResetForBoot()
        {
            active = null;
            pending = null;
            sceneLoaded = null;
        }
    }
}
