// Plain stand-in for the Unity engine (renders nothing): scene loading. A scene is a builder the host
// registered with EngineHost.RegisterScene; loading destroys every root object not marked
// DontDestroyOnLoad, then runs the builder (LoadScene: at the end of the current frame; LoadSceneAsync:
// at the end of the next frame, then its AsyncOperation is done).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;
        public string name { get { return m_Name; } }
    }

    internal sealed class PendingLoad
    {
        public string Name;
        public AsyncOperation Operation;
        public int Frame;
    }

    public static class SceneManager
    {
        internal static string NotInBuild(string name)
        {
            return "Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...";
        }

        public static Scene GetActiveScene() { return new Scene { m_Name = EngineHost.ActiveSceneName }; }

        public static void LoadScene(string sceneName)
        {
            if (!EngineHost.HasScene(sceneName)) { Debug.LogError(NotInBuild(sceneName)); return; }
            EngineHost.QueueLoad(new PendingLoad { Name = sceneName, Frame = Time.frameCount });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!EngineHost.HasScene(sceneName)) { Debug.LogError(NotInBuild(sceneName)); return null; }
            AsyncOperation op = new AsyncOperation();
            EngineHost.QueueLoad(new PendingLoad { Name = sceneName, Operation = op, Frame = Time.frameCount });
            return op;
        }
    }
}
