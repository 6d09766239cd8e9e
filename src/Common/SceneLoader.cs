/*
 * Loads Unity scenes through one persistent component that is found or created on first use.
 * Static LoadScene and LoadSceneAsync overloads turn build indices into scene paths and pass every
 * request to that instance. The direct path raises SceneLoadingStart, loads the scene, then raises
 * SceneLoadingEnd one frame later from a coroutine. The async path runs a coroutine that raises
 * the same two events through virtual hooks around the load operation.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace FendaTo.Common
{
    public class SceneLoader : MonoBehaviour
    {
        #region Subtypes
        public delegate void SceneEvent();
        #endregion // Subtypes

        #region Singleton instance controller
        private static SceneLoader instance;

        protected static SceneLoader Instance
        {
            get
            {
                // Unity's bool conversion treats a destroyed component as false, so a destroyed
                // instance is looked up or created again instead of being returned.
                if (!instance)
                {
                    instance = FindObjectOfType<SceneLoader>();
                    if (!instance)
                        instance = new GameObject("_SceneLoader").AddComponent<SceneLoader>();
                    // DontDestroyOnLoad is applied only to a root object, so an instance placed
                    // under a parent stays in its scene and goes away when that scene is unloaded.
                    if (instance.transform.parent == null)
                        DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }
        protected bool isFading = false;
        #endregion // Singleton instance controller

        #region Events
        /// <summary>
        /// Both events start with an empty delegate, so raising them with no subscribers never
        /// throws a null reference.
        /// </summary>
        public static event SceneEvent SceneLoadingStart = delegate { };
        public static event SceneEvent SceneLoadingEnd = delegate { };
        #endregion // Events

        #region Scene Properties
        public static bool IsFading
        {
            get { return Instance.isFading; }
        }

        public static Scene CurrentScene
        {
            get { return SceneManager.GetActiveScene(); }
        }

        public static string CurrentSceneName
        {
            get { return SceneManager.GetActiveScene().name; }
        }
        #endregion // Scene Properties
        #region Loading Scene Methods
        public static void LoadScene(int sceneIndex)
        {
            LoadScene(sceneIndex, LoadSceneMode.Single);
        }

        /// <summary>
        /// The build index becomes a scene path here, so every index overload ends in the string
        /// overload.
        /// </summary>
        public static void LoadScene(int sceneIndex, LoadSceneMode loadMode)
        {
            LoadScene(SceneUtility.GetScenePathByBuildIndex(sceneIndex), loadMode);
        }

        public static void LoadScene(string targetScene)
        {
            LoadScene(targetScene, LoadSceneMode.Single);
        }

        public static void LoadScene(string targetScene, LoadSceneMode loadMode)
        {
            Instance.SceneTransition(targetScene, loadMode);
        }

        public static void LoadSceneAsync(int targetLevel)
        {
            LoadSceneAsync(targetLevel, LoadSceneMode.Single);
        }

        public static void LoadSceneAsync(int targetLevel, LoadSceneMode loadMode)
        {
            LoadSceneAsync(SceneUtility.GetScenePathByBuildIndex(targetLevel), loadMode);
        }

        public static void LoadSceneAsync(string targetLevel)
        {
            LoadSceneAsync(targetLevel, LoadSceneMode.Single);
        }

        public static void LoadSceneAsync(string targetLevel, LoadSceneMode loadMode)
        {
            // The coroutine runs on the singleton, so it lasts only as long as that instance
            // survives the load.
            Instance.StartCoroutine(Instance.LevelTransitionAsync(targetLevel, loadMode));
        }
        #endregion

        #region Scene Load Methods
        protected virtual void SceneTransition(int sceneIndex)
        {
            SceneTransition(sceneIndex, LoadSceneMode.Single);
        }

        protected virtual void SceneTransition(int sceneIndex, LoadSceneMode loadMode)
        {
            SceneTransition(SceneUtility.GetScenePathByBuildIndex(sceneIndex), loadMode);
        }

        protected virtual void SceneTransition(string scene)
        {
            SceneTransition(scene, LoadSceneMode.Single);
        }

        /// <summary>
        /// SceneLoadingEnd is raised a frame after the load request: Unity finishes a non-async
        /// LoadScene in a later frame, and handlers run once the new scene is active.
        /// </summary>
        protected virtual void SceneTransition(string scene, LoadSceneMode loadMode)
        {
            // The event is raised directly rather than through SceneLoadStart, so an override of
            // that hook changes only the async path.
            SceneLoadingStart();
            SceneManager.LoadScene(scene, loadMode);
            StartCoroutine(SceneLoadEndNextFrame());
        }

        private IEnumerator SceneLoadEndNextFrame()
        {
            yield return null;
            SceneLoadingEnd();
        }

        /// <summary>
        /// LevelTransitionAsync calls this hook, which lets a subclass add work such as a fade
        /// before loading.
        /// </summary>
        protected virtual void SceneLoadStart()
        {
            SceneLoadingStart();
        }

        protected virtual void SceneLoadEnd()
        {
            SceneLoadingEnd();
        }

        protected virtual IEnumerator LevelTransitionAsync(string level, LoadSceneMode loadMode)
        {
            SceneLoadStart();

            AsyncOperation levelLoad = SceneManager.LoadSceneAsync(level, loadMode);

            // The load is checked once per frame, so SceneLoadEnd runs in the first frame where
            // the operation reports done.
            while (!levelLoad.isDone)
                yield return null;

            SceneLoadEnd();
        }
        #endregion // Scene Load Methods
    }
}
