/*
 * A scene-wide UI singleton, found in the scene or loaded from the "_UI" resource, that creates
 * each view from a prefab on first request. New views go into one of three lazily built child
 * containers by their view type. Views are kept sorted by their order value. The root canvas
 * components are looked up once and cached. Static Get/Open/Close calls give typed access to
 * views, and other calls control closing, the cursor and the reference resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.Common
{
    public class UI : MonoBehaviour
    {

        #region Static Fields

        /// <summary>
        /// The cached singleton. Unity's overloaded null check treats a destroyed instance as
        /// missing, so Instance looks it up again.
        /// </summary>
        private static UI instance;

        #endregion

        #region Inspector Fields

        /// <summary>
        /// SetReferenceResolution falls back to the first entry, so the list needs at least one
        /// entry when no ratio matches.
        /// </summary>
        [Tooltip("Aspect ratios and their reference resolutions.")]
        public List<UiAspectRatio> aspectRatios = new List<UiAspectRatio>();
        /// <summary>
        /// Get takes the first prefab that is a T, so a prefab of a subclass of T also matches.
        /// </summary>
        public List<GameView> viewPrefabs = new List<GameView>();

        #endregion

        #region Fields

        private Canvas canvas;

        private Camera uiCamera;
        private RectTransform rectTransform;
        /// <summary>
        /// Views created so far, kept sorted by order so their sibling order matches.
        /// </summary>
        private List<GameView> views = new List<GameView>();
        private RectTransform overlayContainer;
        private RectTransform loadingContainer;
        private RectTransform viewContainer;

        private Canvas overlayCanvas;
        private Canvas loadingCanvas;
        private Canvas viewCanvas;

        private CanvasGroup overlayCanvasGroup;
        private CanvasGroup loadingCanvasGroup;
        private CanvasGroup viewCanvasGroup;

        private CanvasScaler scaler;
        private AspectRatioFitter aspectFitter;

        private GameView currentView;

        #endregion

        #region Static Properties

        /// <summary>
        /// An existing UI in the scene is used first. Only if none is found is the "_UI" resource
        /// instantiated and kept across scene loads.
        /// </summary>
        static UI Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(UI)) as UI;
                    if (!instance)
                    {
                        instance = Instantiate(Resources.Load("_UI")) as UI;
                        DontDestroyOnLoad(Instance.gameObject);
                    }
                }
                return instance;
            }
        }

        public static Canvas OverlayCanvas
        {
            get
            {
                // Each of these getters fetches its component on first use and caches it; the
                // lookup runs again if the cached one has been destroyed.
                if (Instance.overlayCanvas) { return Instance.overlayCanvas; }
                return Instance.overlayCanvas = OverlayContainer.GetComponent<Canvas>();
            }
        }
        public static Canvas LoadingCanvas
        {
            get
            {
                if (Instance.loadingCanvas) { return Instance.loadingCanvas; }
                return Instance.loadingCanvas = LoadingContainer.GetComponent<Canvas>();
            }
        }
        public static Canvas ViewCanvas
        {
            get
            {
                if (Instance.viewCanvas) { return Instance.viewCanvas; }
                return Instance.viewCanvas = ViewContainer.GetComponent<Canvas>();
            }
        }

        public static CanvasGroup OverlayCanvasGroup
        {
            get
            {
                if (Instance.overlayCanvasGroup) { return Instance.overlayCanvasGroup; }
                return Instance.overlayCanvasGroup = OverlayContainer.GetComponent<CanvasGroup>();
            }
        }
        public static CanvasGroup LoadingCanvasGroup
        {
            get
            {
                if (Instance.loadingCanvasGroup) { return Instance.loadingCanvasGroup; }
                return Instance.loadingCanvasGroup = LoadingContainer.GetComponent<CanvasGroup>();
            }
        }
        public static CanvasGroup ViewCanvasGroup
        {
            get
            {
                if (Instance.viewCanvasGroup) { return Instance.viewCanvasGroup; }
                return Instance.viewCanvasGroup = ViewContainer.GetComponent<CanvasGroup>();
            }
        }

        public static RectTransform RectTransform
        {
            get
            {
                if (Instance.rectTransform) { return Instance.rectTransform; }
                // Taken from the root Canvas object, not from a container.
                return Instance.rectTransform = Canvas.GetComponent<RectTransform>();
            }
        }
        /// <summary>
        /// The overlay is stretched to fill its parent (anchors 0 to 1, zero size delta) and placed
        /// last among siblings. It gets its own Canvas at sorting order 2, the highest here. Its
        /// CanvasGroup neither blocks raycasts nor takes input, so clicks pass through it.
        /// </summary>
        static RectTransform OverlayContainer
        {
            get
            {
                if (!Instance.overlayContainer)
                {
                    var overlayObj = Instance.gameObject.AddChild("Overlay Canvas");
                    var rt = overlayObj.GetOrAddComponent<RectTransform>();
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.one;
                    rt.sizeDelta = Vector2.zero;
                    rt.SetAsLastSibling();
                    var canvas = overlayObj.AddComponent<Canvas>();
                    canvas.overrideSorting = true;
                    canvas.sortingOrder = 2;
                    var canvasGroup = overlayObj.AddComponent<CanvasGroup>();
                    canvasGroup.blocksRaycasts = false;
                    canvasGroup.interactable = false;

                    Instance.overlayContainer = rt;
                }
                return Instance.overlayContainer;
            }
        }
        static RectTransform LoadingContainer
        {
            get
            {
                if (!Instance.loadingContainer)
                {
                    var loadingObj = Instance.gameObject.AddChild("Loading Canvas");
                    var rt = loadingObj.GetOrAddComponent<RectTransform>();
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.one;
                    rt.sizeDelta = Vector2.zero;
                    // If the overlay already exists, the loading container slots in just before
                    // it, so the overlay stays last among siblings.
                    if (Instance.overlayContainer) { rt.SetAsSecondToLastSibling(); }
                    else { rt.SetAsLastSibling(); }
                    var canvas = loadingObj.AddComponent<Canvas>();
                    canvas.overrideSorting = true;
                    // Sorting order 1 puts loading views above normal views but under the overlay.
                    canvas.sortingOrder = 1;
                    var canvasGroup = loadingObj.AddComponent<CanvasGroup>();
                    // Unlike the overlay, this layer blocks raycasts, so input does not reach
                    // views behind a loading screen.
                    canvasGroup.blocksRaycasts = true;
                    canvasGroup.interactable = true;

                    Instance.loadingContainer = rt;
                }
                return Instance.loadingContainer;
            }
        }
        /// <summary>
        /// Placed first among siblings, behind the other two. No Canvas or CanvasGroup is added
        /// here, unlike the others, so ViewCanvas and ViewCanvasGroup find one only if this object
        /// already has it.
        /// </summary>
        static RectTransform ViewContainer
        {
            get
            {
                if (!Instance.viewContainer)
                {
                    var viewObj = Instance.gameObject.AddChild("View Container");
                    var rt = viewObj.GetOrAddComponent<RectTransform>();
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.one;
                    rt.sizeDelta = Vector2.zero;
                    rt.SetAsFirstSibling();

                    Instance.viewContainer = rt;
                }
                return Instance.viewContainer;
            }
        }

        public static CanvasScaler Scaler
        {
            get
            {
                if (Instance.scaler) { return Instance.scaler; }
                return Instance.scaler = Canvas.GetComponent<CanvasScaler>();
            }
        }
        public static AspectRatioFitter AspectFitter
        {
            get
            {
                if (Instance.aspectFitter) { return Instance.aspectFitter; }
                return Instance.aspectFitter = Canvas.GetComponent<AspectRatioFitter>();
            }
        }

        public static GameView CurrentView { get { return GameView.CurrentMenu; } }
        public static Canvas Canvas
        {
            get
            {
                if (Instance.canvas) { return Instance.canvas; }
                return Instance.canvas = Instance.GetComponent<Canvas>();
            }
        }
        public static Camera UICamera
        {
            get
            {
                if (Instance.uiCamera) { return Instance.uiCamera; }
                // Uses the first Camera found on the UI object or its children.
                return Instance.uiCamera = Instance.GetComponentInChildren<Camera>();
            }
        }
        public static CursorOverlay ViewCursor
        {
            get
            {
                // Goes through Get, so the first access creates the cursor overlay from its
                // prefab.
                return Get<CursorOverlay>();
            }
        }

        #endregion

        #region Generic Methods

        /// <summary>
        /// Returns an instance of a GameView, creates a new one if none exists.
        /// </summary>
        /// <typeparam name="T"> Any class that inherits from GameView </typeparam>
        /// <returns> An instance of type T </returns>
        public static T Get<T>() where T : GameView
        {
            // Find returns the first existing view that is a T, subclasses included.
            var view = Instance.views.Find(gm => gm is T);
            if (view == null)
            {
                var viewPrefab = Instance.viewPrefabs.Find(gm => gm is T) as T;
                if (viewPrefab != null)
                {
                    view = Instantiate(viewPrefab);
                    // The view type picks the layer: cursor views go to the overlay, loading views
                    // to the loading layer, and every other type to the view container.
                    switch (view.type)
                    {
                        case GameView.ViewType.Cursor:
                            view.transform.SetTransformParent(OverlayContainer);
                            break;
                        case GameView.ViewType.Loading:
                            view.transform.SetTransformParent(LoadingContainer);
                            break;
                        default:
                            view.transform.SetTransformParent(ViewContainer);
                            break;
                    }
                    Instance.views.Add(view);
                    // Sorting runs after each addition, so a new view takes its place by order,
                    // not by creation time.
                    SortMenus();
                }
                else
                {
                    // In this case the method returns null.
                    Debug.LogError("No view of that type found.");
                }
            }
            return view as T;
        }

        /// <summary>
        /// Opens a specific view.
        /// </summary>
        /// <typeparam name="T"> The class type of the desired panel. </typeparam>
        public static T Open<T>() where T : GameView { return Open<T>(true); }
        public static T Open<T>(bool closeOthers) where T : GameView
        {
            var toShow = Get<T>();
            // closeOthers is passed straight to the view; what it closes is up to the view's Open.
            toShow.Open(closeOthers);
            return toShow;
        }
        /// <summary>
        /// Closes a specific view.
        /// </summary>
        /// <typeparam name="T"> The class type of the desired panel. </typeparam>
        public static T Close<T>() where T : GameView
        {
            var toHide = Get<T>();
            toHide.Close();
            return toHide;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Closes every game view except those of the given types.
        /// </summary>
        public static void CloseAllExcept<T>() where T : GameView
        {
            // Every other view gets Close, including views already closed; the Close overrides
            // shown check IsOpen first.
            foreach (var gv in Instance.views)
            {
                if (!(gv is T))
                {
                    gv.Close();
                }
            }
        }
        public static void CloseAllExcept<T, U>() where T : GameView where U : GameView
        {
            foreach (var gv in Instance.views)
            {
                if (!(gv is T) && !(gv is U))
                {
                    gv.Close();
                }
            }
        }

        public static void ShowCursor()
        {
            // If no CursorOverlay prefab exists, Get logs an error and returns null, and the
            // system cursor is used instead.
            if (Get<CursorOverlay>()) { Get<CursorOverlay>().Show(); }
            else { Cursor.visible = true; }
        }
        public static void HideCursor()
        {
            if (Get<CursorOverlay>()) { Get<CursorOverlay>().Hide(); }
            else { Cursor.visible = false; }
        }

        /// <summary>
        /// Sets the reference resolution of the active canvas scaler based on aspect ratio enum.
        /// </summary>
        /// <param name="aspectRatio"> The desired aspect ratio. </param>
        public static void SetReferenceResolution(AspectRatios aspectRatio)
        {
            // UiAspectRatio is a class, so FirstOrDefault returns null when nothing matches.
            // Indexing 0 then throws if the list is empty.
            var ratio = Instance.aspectRatios.FirstOrDefault(ar => ar.aspectRatio == aspectRatio);
            if (ratio == null)
            {
                ratio = Instance.aspectRatios[0];
            }
            // With the default entry this sets 1920 by 1080.
            Scaler.referenceResolution = new Vector2(ratio.width, ratio.height);
        }

        #endregion

        #region Private Methods

        static void SortMenus()
        {
            // The views are sorted by ascending order, then each is moved to last sibling in turn.
            // The final hierarchy therefore matches the sort, with higher orders drawn on top.
            // List.Sort is not stable, so views with equal order may swap.
            Instance.views.Sort((a, b) => a.order.CompareTo(b.order));
            Instance.views.ForEach(v => v.transform.SetAsLastSibling());
        }

        #endregion

        #region Messages

        void Awake()
        {
            // The getter may pick another UI already in the scene. In that case this copy is
            // destroyed, leaving one instance.
            if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        #endregion

    }

    /// <summary>
    /// Serializable so entries can be edited in the inspector list; each entry defaults to 16x9 at
    /// 1920 by 1080.
    /// </summary>
    [Serializable]
    public class UiAspectRatio
    {
        public AspectRatios aspectRatio = AspectRatios._16x9;
        public int width = 1920;
        public int height = 1080;
    }
}
