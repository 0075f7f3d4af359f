// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here): scenes are built by code the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        internal static int s_NextHandle;
        internal readonly int handle = ++s_NextHandle;
        internal string name;
        internal int buildIndex = -1;
        internal bool isLoaded;
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name
        {
            get { return null != m_Data ? m_Data.name : null; }
        }

        public int buildIndex
        {
            get { return null != m_Data ? m_Data.buildIndex : -1; }
        }

        public bool isLoaded
        {
            get { return null != m_Data && m_Data.isLoaded; }
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            if (null != m_Data)
                foreach (GameObject go in Engine.LiveGameObjects())
                    if (null == (object)go.transform.m_Parent && go.m_Scene == m_Data)
                        roots.Add(go);
            return roots.ToArray();
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.m_Data == m_Data;
        }

        public override int GetHashCode()
        {
            return null != m_Data ? m_Data.handle : 0;
        }
    }

    /// <summary>Scenes by name; the host registers the code that builds each one (what the scene file holds).</summary>
    public static class SceneManager
    {
        static readonly List<string> s_Names = new List<string>();
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static SceneData s_Active, s_Target, s_DontDestroy;

        /// <summary>Makes a scene loadable by name; build creates its objects. The build index is the registration order.</summary>
        public static void Register(string sceneName, Action build)
        {
            if (!s_Names.Contains(sceneName))
                s_Names.Add(sceneName);
            s_Builders[sceneName] = build;
        }

        /// <summary>The scene new GameObjects go to: the one being built, else the active one.</summary>
        internal static SceneData TargetScene
        {
            get
            {
                if (null != s_Target)
                    return s_Target;
                if (null == s_Active)
                {
                    s_Active = new SceneData { name = "Untitled", isLoaded = true };
                    s_Loaded.Add(s_Active);
                }
                return s_Active;
            }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(TargetSceneOrActive());
        }

        static SceneData TargetSceneOrActive()
        {
            return s_Active ?? TargetScene;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData d in s_Loaded)
                if (d.name == name)
                    return new Scene(d);
            return new Scene(null);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (SceneData d in s_Loaded)
                if (d.buildIndex == buildIndex)
                    return new Scene(d);
            return new Scene(null);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                return false;
            s_Active = scene.m_Data;
            return true;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Action build;
            if (!s_Builders.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (SceneData d in s_Loaded.ToArray())
                    Unload(d);
            SceneData scene = new SceneData { name = sceneName, buildIndex = s_Names.IndexOf(sceneName), isLoaded = true };
            s_Loaded.Add(scene);
            if (mode == LoadSceneMode.Single || null == s_Active)
                s_Active = scene;
            SceneData previous = s_Target;
            s_Target = scene;
            Engine.s_DeferAwake++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Target = previous;
                Engine.s_DeferAwake--;
            }
            foreach (GameObject root in new Scene(scene).GetRootGameObjects())
                Engine.ActivateNew(root);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.s_NextFrame.Add(() => op.Complete(() => LoadScene(sceneName, mode)));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded)
                return null;
            AsyncOperation op = new AsyncOperation();
            Engine.s_NextFrame.Add(() => op.Complete(() => Unload(scene.m_Data)));
            return op;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (null == s_DontDestroy)
                s_DontDestroy = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
            root.m_Scene = s_DontDestroy;
        }

        static void Unload(SceneData scene)
        {
            if (!scene.isLoaded)
                return;
            foreach (GameObject go in new List<GameObject>(Engine.LiveGameObjects()))
                if (!go.m_Destroyed && null == (object)go.transform.m_Parent && go.m_Scene == scene)
                    Engine.DestroyNow(go);
            scene.isLoaded = false;
            s_Loaded.Remove(scene);
            if (s_Active == scene)
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Active = s_Target = s_DontDestroy = null;
        }
    }
}
