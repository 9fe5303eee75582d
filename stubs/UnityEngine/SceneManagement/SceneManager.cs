// Stand-in for Unity's SceneManagement.SceneManager (engine not available here).
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// The active scene. A level load (Application.LoadLevel) completes at the end of the frame:
    /// the root objects not kept by DontDestroyOnLoad are destroyed and the named scene becomes
    /// active. No scene content exists here, so the loaded scene is empty. The first scene is
    /// the untitled scene "".
    /// </summary>
    public class SceneManager
    {
        private static string s_ActiveScene = string.Empty;
        private static string s_PendingScene;

        public static Scene GetActiveScene()
        {
            return new Scene(s_ActiveScene);
        }

        internal static bool isLoading
        {
            get { return s_PendingScene != null; }
        }

        internal static void LoadAtEndOfFrame(string sceneName)
        {
            s_PendingScene = sceneName ?? string.Empty;
        }

        internal static void ProcessPendingLoad()
        {
            if (s_PendingScene == null)
            {
                return;
            }
            string sceneName = s_PendingScene;
            PlayerLoopDriver.DestroySceneObjects();
            s_ActiveScene = sceneName;
            if (s_PendingScene == sceneName)
            {
                s_PendingScene = null;
            }
        }

        internal static void ResetScenes()
        {
            s_ActiveScene = string.Empty;
            s_PendingScene = null;
        }
    }
}
