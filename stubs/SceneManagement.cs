// Stand-in for UnityEngine.SceneManagement: a scene's content is whatever the host registered under its name
// with UnityStandIn.Engine.Register (nothing registered: an empty scene). Loads end a frame or more later.
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
    internal class SceneData
    {
        internal string name;
        internal bool loaded;
        internal readonly List<GameObject> roots = new List<GameObject>();
    }

    /// <summary>A handle; it turns invalid once its scene is unloaded.</summary>
    public struct Scene
    {
        internal SceneData data;
        public string name => data?.name;
        public bool IsValid() => data != null && data.loaded;
        /// <summary>A scene here opens whole, so a valid scene is a loaded one.</summary>
        public bool isLoaded => IsValid();
        public GameObject[] GetRootGameObjects() => data?.roots.ToArray() ?? new GameObject[0];
    }

    public enum LoadSceneMode { Single, Additive }
    public enum LocalPhysicsMode { None }
    public enum UnloadSceneOptions { None }

    /// <summary>Every load here is additive, the only mode src/ asks for.</summary>
    public struct LoadSceneParameters
    {
        public LoadSceneParameters(LoadSceneMode mode, LocalPhysicsMode physicsMode) { }
    }

    public static class SceneManager
    {
        /// <summary>The scene opened first.</summary>
        public static Scene GetActiveScene() => new Scene { data = Engine.scenes.FirstOrDefault() };
        /// <summary>Open scenes only.</summary>
        public static Scene GetSceneByName(string name) => new Scene { data = Engine.scenes.FirstOrDefault(s => s.name == name) };

        /// <summary>Closes every open scene and opens this one.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (SceneData s in Engine.scenes.ToArray()) Engine.Close(s);
            Engine.Open(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters)
        {
            return AsyncOperation.Start(() => Engine.Open(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options)
        {
            return AsyncOperation.Start(() => { if (scene.data != null) Engine.Close(scene.data); });
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            Engine.Detach(go);
            go.scene = scene.data;
            scene.data.roots.Add(go);
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal int frame;
        internal System.Action done;
        public bool isDone { get; internal set; }
        public event System.Action<AsyncOperation> completed;

        internal static AsyncOperation Start(System.Action done)
        {
            var op = new AsyncOperation { frame = Engine.frameCount, done = done };
            Engine.operations.Add(op);
            return op;
        }

        internal void Finish()
        {
            done();
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
