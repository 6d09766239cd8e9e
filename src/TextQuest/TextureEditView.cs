/*
 * Drives an editing screen that changes a target renderer's mesh and material and saves or loads
 * those settings as JSON. Awake wires each button to a handler, and InitializeTarget must set the
 * renderer before any handler that touches it runs. Mesh and load actions open the shared
 * FileExplorerView and subscribe to its events; each exit path (file chosen, explorer closed, save
 * done) unsubscribes, so handlers don't pile up across openings. The MaterialPropertySection list
 * holds the editable values, which are reinitialized on a material change, reset, and read from or
 * written to the saved JSON.
 */
using UnityEngine;
using FendaTo.Common;
using UnityEngine.UI;
using FendaTo.Common.Beta;
using System.Collections.Generic;
using System.Linq;

namespace FendaTo.TextQuest
{
    public class TextureEditView : GameView
    {
        public Button meshButton;
        public Button materialsButton;
        public Button resetButton;
        public Button saveButton;
        public Button loadButton;
        public Button newMaterialButton;
        public Button quitButton;

        public GameObject materialArea;
        public RectTransform materialScrollArea;

        public MaterialSelectionButton materialSelectionPrefab;

        public List<MaterialPropertySection> properties = new List<MaterialPropertySection>();

        public Mesh defaultMesh;
        public Material defaultMaterial;

        private Renderer target;
        private MeshFilter targetMeshFilter;
        /// <summary>
        /// Set when a mesh file is chosen, and written under the "Mesh" key on save.
        /// </summary>
        private string meshPath = string.Empty;

        /// <summary>
        /// Pooled buttons currently shown; each is returned through PoolManager.Recycle when
        /// cleared.
        /// </summary>
        private List<MaterialSelectionButton> materialButtons = new List<MaterialSelectionButton>();
        private Dictionary<string, Material> materials = new Dictionary<string, Material>();

        private string MeshPath
        {
            get
            {
                return meshPath;
            }
        }

        /// <summary>
        /// Looked up from target once and cached. Unity's overloaded bool check treats a destroyed
        /// component as missing, so in that case it is fetched again.
        /// </summary>
        private MeshFilter TargetMeshFilter
        {
            get
            {
                if (targetMeshFilter)
                {
                    return targetMeshFilter;
                }
                else
                {
                    return targetMeshFilter = target.GetComponent<MeshFilter>();
                }
            }
        }

        /// <summary>
        /// Each section is initialized from target.material, the renderer's own instance material.
        /// </summary>
        public void InitializeTarget(Renderer newTarget)
        {
            target = newTarget;
            foreach (MaterialPropertySection section in properties)
            {
                section.Initialize(target.material);
            }
        }

        private void GenerateMaterialButtons()
        {
            for (int i = 0; i < materials.Count; i++)
            {
                // kv is declared inside the loop, so each click closure captures its own pair
                // rather than the last one.
                KeyValuePair<string, Material> kv = materials.ElementAt(i);
                MaterialSelectionButton button = PoolManager.Request<MaterialSelectionButton>(materialSelectionPrefab, materialScrollArea);
                button.InitializeButton(kv.Key, kv.Value);
                button.onClick.AddListener(() => { OnMaterialSelected(kv.Value); });
                materialButtons.Add(button);
            }
        }

        private void ClearMaterialButtons()
        {
            // Walks from the end so removing an element never shifts entries still to be visited.
            // Listeners are removed before recycling so a reused pooled button doesn't keep
            // calling this view.
            for(int i = materialButtons.Count - 1; i >= 0; i--)
            {
                MaterialSelectionButton button = materialButtons[i];
                materialButtons.Remove(button);
                button.onClick.RemoveAllListeners();
                PoolManager.Recycle(button.gameObject);
            }
            materialButtons.Clear();
        }

        private void OnMaterialSelected(Material mat)
        {
            target.material = mat;
            foreach (MaterialPropertySection section in properties)
            {
                section.Initialize(mat);
            }
            // Toggling here closes the material panel after a pick made from the open panel.
            OnMaterialsClicked();
        }

        private void OnMeshLoaded(Mesh mesh)
        {
            // The current mesh's data is cleared before the new mesh is assigned.
            TargetMeshFilter.mesh.Clear();
            TargetMeshFilter.mesh = mesh;
        }

        private void OnExplorerClosed()
        {
            var explorer = UI.Get<FileExplorerView>();
            explorer.OnFileSelected -= OnMeshSelected;
            explorer.OnClose -= OnExplorerClosed;
        }

        /// <summary>
        /// Shared cleanup for the load explorer and the save view: it detaches LoadFile, itself,
        /// and SaveFile.
        /// </summary>
        private void OnSaveExplorerClosed()
        {
            var explorer = UI.Get<FileExplorerView>();
            explorer.OnFileSelected -= LoadFile;
            explorer.OnClose -= OnSaveExplorerClosed;
            UI.Get<FileSaveView>().OnSave -= SaveFile;
        }

        /// <summary>
        /// Also reached from LoadFile with the saved path. Removing a handler that isn't attached
        /// does nothing for a C# event.
        /// </summary>
        private void OnMeshSelected(string path)
        {
            meshPath = path;
            MeshImporter.LoadMesh(path, OnMeshLoaded);
            
            //Unsubscribe from file explorer onFileSelected
            var explorer = UI.Get<FileExplorerView>();
            explorer.OnFileSelected -= OnMeshSelected;
            explorer.OnClose -= OnExplorerClosed;
        }

        private void OnMeshClicked()
        {
            var explorer = UI.Get<FileExplorerView>();
            // Limits the explorer to model extensions before subscribing.
            explorer.Open(FileExplorerUtility.modelExtentions, false);
            explorer.OnFileSelected += OnMeshSelected;
            explorer.OnClose += OnExplorerClosed;
        }

        private void OnMaterialsClicked()
        {
            if (materialArea.activeSelf)
            {
                materialArea.SetActive(false);
            }
            else
            {
                materialArea.SetActive(true);
            }
        }

        private void OnResetClicked()
        {
            TargetMeshFilter.mesh.Clear();
            TargetMeshFilter.mesh = defaultMesh;
            foreach(MaterialPropertySection section in properties)
            {
                section.Reset();
            }
        }

        private void OnSaveClicked()
        {
            var save = UI.Get<FileSaveView>();
            save.OnSave += SaveFile;
            save.Open(false);
        }
        
        private void OnLoadClicked()
        {
            var explorer = UI.Get<FileExplorerView>();
            explorer.OnFileSelected += LoadFile;
            explorer.OnClose += OnSaveExplorerClosed;
            explorer.Open(false);
        }

        /// <summary>
        /// Copies defaultMaterial, so edits to the new material leave the asset unchanged. The
        /// button goes into materialButtons but not into the materials dictionary.
        /// </summary>
        private void OnNewMaterialClicked()
        {
            Material newMat = new Material(defaultMaterial);
            MaterialSelectionButton button = PoolManager.Request<MaterialSelectionButton>(materialSelectionPrefab, materialScrollArea);
            button.InitializeButton("Default", newMat);
            button.onClick.AddListener(() => { OnMaterialSelected(newMat); });
            materialButtons.Add(button);
        }

        private void OnQuitClicked()
        {
            Application.Quit();
        }

        /// <summary>
        /// Detaches the save handlers first, then writes a flat JSON object: the mesh path under
        /// "Mesh", followed by every parameter of every section, with all values as strings.
        /// ".json" is appended, so a chosen path of saves/look is written to saves/look.json.
        /// </summary>
        private void SaveFile(string path)
        {
            OnSaveExplorerClosed();
            JsonObject data = new JsonObject();

            data.Add("Mesh", new JsonString(MeshPath));
            foreach(MaterialPropertySection section in properties)
            {
                foreach(string key in section.Parameters.Keys)
                {
                    data.Add(key, new JsonString(section.Parameters[key]));
                }
            }

            FileManager.WriteFile(data.ToFormattedString(), path + ".json");
        }

        /// <summary>
        /// Mirrors SaveFile: it unsubscribes, reloads the mesh from the saved path, then lets each
        /// section read its own keys from the same object.
        /// </summary>
        private void LoadFile(string path)
        {
            FileExplorerView explorer = UI.Get<FileExplorerView>();
            explorer.OnFileSelected -= LoadFile;
            explorer.OnClose -= OnSaveExplorerClosed;

            var data = JsonParser.Parse(FileManager.ReadFile(path));
            OnMeshSelected(data.GetString("Mesh").Value);

            foreach (MaterialPropertySection section in properties)
            {
                section.FromJson(data);
            }
        }

        /// <summary>
        /// Each button is bound to its handler once, when the component wakes.
        /// </summary>
        private void Awake()
        {
            meshButton.onClick.AddListener(OnMeshClicked);
            materialsButton.onClick.AddListener(OnMaterialsClicked);
            resetButton.onClick.AddListener(OnResetClicked);
            saveButton.onClick.AddListener(OnSaveClicked);
            loadButton.onClick.AddListener(OnLoadClicked);
            newMaterialButton.onClick.AddListener(OnNewMaterialClicked);
            quitButton.onClick.AddListener(OnQuitClicked);
        }
    }
}
