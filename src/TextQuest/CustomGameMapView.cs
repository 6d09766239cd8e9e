/*
 * Map editor screen. It takes game JSON, builds one pooled RoomNode for each object in the "nodes"
 * array, and hides the info, legend and stats panels. Each node's hover, drag and move events are
 * subscribed when the node is created and unsubscribed when it is recycled. All fades run as
 * coroutines started by FadeArea, which first stops the earlier fade held in the same field. The
 * shared cancelFade flag lets re-hovering a node end a delayed info fade-out that is still
 * waiting. Start opens with empty JSON, which gives an empty map.
 */
using System.Collections;
using System.Collections.Generic;
using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    public class CustomGameMapView : GameView
    {
        /// <summary>
        /// The node and connection arrays are read at the top level of saveJson.
        /// </summary>
        private const string KEY_MAP_INFO = "map";
        private const string KEY_NODE_INFO = "nodes";
        private const string KEY_CONNECTION_INFO = "connections";
        
        public CanvasGroup statsArea;
        public CanvasGroup legendArea;
        public CanvasGroup infoArea;
        public float infoFadeDuration = 0.5f;
        
        [Tooltip("How long the info area should wait to start fading after the cursor has left the node.")]
        public float infoFadeDelay = 2f;
        public float devInfoFadeDuration = 0.2f;

        public TextMeshProUGUI gameNameLabel;
        public TextMeshProUGUI roomLabel;
        public TextMeshProUGUI roomObjectsLabel;
        public TextMeshProUGUI roomExitsLabel;
        public TextMeshProUGUI roomNpcsLabel;
        public TextMeshProUGUI statsRoomsLabel;
        public TextMeshProUGUI statsConnectionsLabel;
        public TextMeshProUGUI statsObjectsLabel;
        
        public Button newRoomButton;
        public Button legendButton;
        public Button statsButton;
        public Button saveButton;
        public Button quitButton;

        [Tooltip("Icon to display when the save state has changed.")]
        public Image alteredIcon;

        public CustomGameMap gameMap;
        public RectTransform nodeArea;
        public RectTransform activeNodeArea;
        public RectTransform connectionsArea;
        public RoomNode nodePrefab;
        public RoomConnection connectionPrefab;

        /// <summary>
        /// Node whose room details the info panel currently shows.
        /// </summary>
        private RoomNode currentInfoNode;

        private List<RoomNode> nodes = new List<RoomNode>();
        private List<RoomConnection> connections = new List<RoomConnection>();

        /// <summary>
        /// Open assigns the same JSON object to both fields.
        /// </summary>
        private JsonObject saveJson = new JsonObject();
        private JsonObject cachedJson = new JsonObject();

        /// <summary>
        /// OnNodeHoverExit looks a node up here to choose between an immediate and a delayed info
        /// fade-out.
        /// </summary>
        private Dictionary<RoomNode, Coroutine> infoFadeCoroutines = new Dictionary<RoomNode, Coroutine>();
        
        /// <summary>
        /// Set while nodes are being generated; cleared at the end of the connection positioning
        /// coroutine.
        /// </summary>
        private bool generatingMap = false;

        private bool statsVisible = false;
        private bool legendVisible = false;
        /// <summary>
        /// One flag shared by all fade coroutines. Re-hovering sets it, the first coroutine that
        /// checks it in its delay loop consumes it, and every FadeArea call resets it.
        /// </summary>
        private bool cancelFade = false;

        private Coroutine infoFadeCoroutine;
        private Coroutine legendFadeCoroutine;
        private Coroutine statsFadeCoroutine;

        /// <summary>
        /// A missing array gives a new empty JsonArray, so the loops run zero times. The property
        /// is evaluated again on every loop test.
        /// </summary>
        private JsonArray NodesJson
        {
            get { return saveJson.GetArray(KEY_NODE_INFO) != null ? saveJson.GetArray(KEY_NODE_INFO) : new JsonArray(); }
        }

        private JsonArray ConnectionsJson
        {
            get { return saveJson.GetArray(KEY_CONNECTION_INFO) != null ? saveJson.GetArray(KEY_CONNECTION_INFO) : new JsonArray(); }
        }

        public void Open(JsonObject json, bool closeOthers = true)
        {
            base.Open(closeOthers);

            saveJson = json;
            cachedJson = json;

            // A duration of 0 makes t infinite after the first frame when deltaTime is positive.
            // The panel therefore shows its start alpha of 1 for one frame and then ends at 0.
            FadeArea(infoArea, ref infoFadeCoroutine, false, 0f);
            FadeArea(legendArea, ref legendFadeCoroutine, false, 0f);
            FadeArea(statsArea, ref statsFadeCoroutine, false, 0f);
            
            GenerateNodes();
        }

        private void GenerateNodes()
        {
            generatingMap = true;
            
            // Connections are recycled before nodes, then the nodes are rebuilt from the current
            // JSON.
            RecycleConnections();
            RecycleNodes();

            for (int i = 0; i < NodesJson.Length; i++)
            {
                RoomNode node = PoolManager.Request(nodePrefab, nodeArea);

                node.FromJson(NodesJson.GetObjectAtIndex(i));

                node.NodeMoved += OnNodeMoved;
                node.NodeHoverEnter += OnNodeHoverEnter;
                node.NodeHoverExit += OnNodeHoverExit;
                node.NodeDragBegin += OnNodeBeginDrag;
                node.NodeDragEnd += OnNodeEndDrag;
                
                nodes.Add(node);
            }
            
            // The positioning coroutine only waits one frame before ending.
            StartCoroutine(PositionNodesCoroutine());
        }

        private void RecycleNodes()
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                // Handlers are removed before recycling, so a reused pooled node doesn't call this
                // view twice when it is subscribed again.
                nodes[i].NodeMoved -= OnNodeMoved;
                nodes[i].NodeHoverEnter -= OnNodeHoverEnter;
                nodes[i].NodeHoverExit -= OnNodeHoverExit;
                nodes[i].NodeDragBegin -= OnNodeBeginDrag;
                nodes[i].NodeDragEnd -= OnNodeEndDrag;

                PoolManager.Recycle(nodes[i].gameObject);
            }

            nodes.Clear();
        }

        private void GenerateConnections()
        {
            RecycleConnections();

            for (int i = 0; i < ConnectionsJson.Length; i++)
            {
                // One connection is built per object in the connections array, after the old ones
                // are recycled.
                RoomConnection connection = PoolManager.Request(connectionPrefab, connectionsArea);

                connection.FromJson(ConnectionsJson.GetObjectAtIndex(i));
                
                connections.Add(connection);
            }
            
            StartCoroutine(PositionConnectionsCoroutine());
        }

        private void RecycleConnections()
        {
            for (int i = 0; i < connections.Count; i++)
            {
                PoolManager.Recycle(connections[i].gameObject);
            }

            connections.Clear();
        }
        
        private void AutoSave()
        {
        }

        /// <summary>
        /// The coroutine is passed by ref so the caller's field holds the new fade and the next
        /// call can stop it. A new fade starts from a fixed 0 or 1, not from the current alpha.
        /// </summary>
        private void FadeArea(CanvasGroup area, ref Coroutine fadeCoroutine, bool fadeIn, float duration, float delay = 0f)
        {
            if (fadeCoroutine != null) StopCoroutine(fadeCoroutine);
            cancelFade = false;
            fadeCoroutine = StartCoroutine(FadeAreaCoroutine(area, fadeIn, duration, delay));
        }

        private void OnNodeHoverEnter(RoomNode node)
        {
            // Re-entering the node whose info fade is still tracked only sets cancelFade, which
            // ends a fade-out still in its delay; the labels are left unchanged.
            if (infoFadeCoroutine != null && currentInfoNode == node)
            {
                cancelFade = true;
                return;
            }
            
            currentInfoNode = node;

            roomLabel.text = node.roomData.id.name;
            // Counts are formatted with "00": 3 shows as "03", 12 as "12" and 150 as "150".
            roomObjectsLabel.text = node.roomData.initialObjects.Count.ToString("00");
            roomExitsLabel.text = node.roomData.exits.Count.ToString("00");
            
            FadeArea(infoArea, ref infoFadeCoroutine, true, infoFadeDuration);
        }

        private void OnNodeHoverExit(RoomNode node)
        {
            Coroutine nodeFadeCoroutine;
            // If the node has a tracked fade and is the current info node, the info panel fades
            // out at once. Otherwise it fades after infoFadeDelay, which a re-hover can cancel.
            if (infoFadeCoroutines.TryGetValue(node, out nodeFadeCoroutine) && nodeFadeCoroutine != null && currentInfoNode == node)
            {
                currentInfoNode = null;
                FadeArea(infoArea, ref infoFadeCoroutine, fadeIn: false, duration: infoFadeDuration);
            }
            else
            {
                FadeArea(infoArea, ref infoFadeCoroutine, false, infoFadeDuration, infoFadeDelay);
            }
        }

        private void OnNodeBeginDrag(RoomNode node)
        {
            // Passing true keeps the node at the same world position while its parent changes; the
            // end of the drag moves it back to nodeArea the same way.
            node.transform.SetParent(activeNodeArea, true);
        }

        private void OnNodeEndDrag(RoomNode node)
        {
            node.transform.SetParent(nodeArea, true);
        }

        private void OnNodeMoved(Vector2 pos)
        {
            
        }
        
        /// <summary>
        /// Stats and legend panels are exclusive: opening one first toggles the other off. The two
        /// flags are never both true, which keeps the mutual calls from recursing further. For
        /// example, with the legend shown, a stats click hides the legend and then shows the stats.
        /// </summary>
        private void OnStatsClicked()
        {
            if (legendVisible)
            {
                OnLegendClicked();
            }
            
            statsVisible = !statsVisible;
            
            FadeArea(statsArea, ref statsFadeCoroutine, statsVisible, devInfoFadeDuration);
        }

        private void OnLegendClicked()
        {
            if (statsVisible)
            {
                OnStatsClicked();
            }
            
            legendVisible = !legendVisible;
            
            FadeArea(legendArea, ref legendFadeCoroutine, legendVisible, devInfoFadeDuration);
        }

        private void OnSaveClicked()
        {
            
        }

        private void OnNewRoomClicked()
        {
            // Positioned at the negation of the map's anchored position; for example, a map at
            // (300, −200) gives (−300, 200, 0). The new node gets the same handlers as generated
            // nodes but no JSON data.
            RoomNode newNode = PoolManager.Request(nodePrefab, nodeArea, new Vector3(-gameMap.CachedRect.anchoredPosition.x, -gameMap.CachedRect.anchoredPosition.y, 0), Quaternion.identity);
            
            newNode.NodeMoved += OnNodeMoved;
            newNode.NodeHoverEnter += OnNodeHoverEnter;
            newNode.NodeHoverExit += OnNodeHoverExit;
            newNode.NodeDragBegin += OnNodeBeginDrag;
            newNode.NodeDragEnd += OnNodeEndDrag;
            
            nodes.Add(newNode);
        }

        private void OnQuitClicked()
        {
            Close();
        }

        private IEnumerator PositionNodesCoroutine()
        {
            yield return null;
        }
        
        private IEnumerator PositionConnectionsCoroutine()
        {
            yield return null;
            
            generatingMap = false;
        }

        /// <summary>
        /// The coroutine first waits out the delay, which cancelFade can end. It then moves t from
        /// 0 to 1 at a rate of 1 / duration per second; for example, a 0.5-second fade at 60 fps
        /// takes about 30 frames. The final alpha is set exactly. infoFadeCoroutine is cleared only
        /// when an info fade completes, and a cancelled fade leaves it set.
        /// </summary>
        private IEnumerator FadeAreaCoroutine(CanvasGroup area, bool fadeIn, float duration, float delay = 0)
        {
            float t = 0;
            
            while (t < delay)
            {
                if (cancelFade)
                {
                    cancelFade = false;
                    yield break;
                }
                
                t += Time.deltaTime;
                yield return null;
            }

            float startAlpha = fadeIn ? 0f : 1f;
            float endAlpha = fadeIn ? 1f : 0f;

            t = 0f;
            
            while (t < 1f)
            {
                area.alpha = Mathf.Lerp(startAlpha, endAlpha, t);
                
                t += Time.deltaTime / duration;
                
                yield return null;
            }

            area.alpha = endAlpha;
            if (area == infoArea) infoFadeCoroutine = null;
        }
        
        private void Awake()
        {
            saveButton.onClick.AddListener(OnSaveClicked);
            quitButton.onClick.AddListener(OnQuitClicked);
            newRoomButton.onClick.AddListener(OnNewRoomClicked);
            statsButton.onClick.AddListener(OnStatsClicked);
            legendButton.onClick.AddListener(OnLegendClicked);
        }

        /// <summary>
        /// Opening with an empty object gives a map with no nodes or connections.
        /// </summary>
        private void Start()
        {
            Open(new JsonObject());
        }
    }
}
