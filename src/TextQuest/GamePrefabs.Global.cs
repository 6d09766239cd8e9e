/*
 * Builds the "_Global" object in code. It holds the id collections read from CSV data, child
 * objects for session, settings, inventory, music, the combat camera and substances, the word
 * dictionary, the item prefabs and the hero. BuildGlobal creates these shared pieces first and
 * only then calls the partial AddXToGlobal hooks. Those hooks read and extend global.heroPrefab
 * and global.itemDatabase, so both must be assigned before the hooks run. Item prefabs come from
 * the embedded resource names under Data/, listed by DataFiles.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;

using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The "_Global" prefab, the hero and the item prefabs.
    /// </summary>
    public static partial class GamePrefabs
    {
        #region Methods

        /// <summary>
        /// The id collections that the CollectionManager searches, each read from its CSV sheet.
        /// </summary>
        private static T IdCollection<T>(string file) where T : Collection
        {
            // A new asset is made on every call, named after the collection type, and filled from
            // the text of the named CSV resource.
            T collection = ScriptableObject.CreateInstance<T>();
            collection.name = typeof(T).Name;
            collection.Load(Data(file).text);
            return collection;
        }

        /// <summary>
        /// Each part of the game adds what it keeps in "_Global", in its own GamePrefabs file.
        /// </summary>
        static partial void AddCommandsToGlobal(GameObject go, Global global);
        static partial void AddCombatToGlobal(GameObject go, Global global);
        static partial void AddLevelsToGlobal(GameObject go, Global global);
        static partial void AddExtrasToGlobal(GameObject go, Global global);

        private static GameObject BuildGlobal()
        {
            var go = new GameObject("_Global");
            Global global = go.AddComponent<Global>();

            var collections = Child<CollectionManager>(go.transform, "Collections");
            // The item collection is kept in a local as well as being registered, because
            // BuildItems needs it to resolve each item's id.
            var itemIds = IdCollection<ItemIdCollection>("ItemIds.csv");
            collections.collections.Add(itemIds);
            collections.collections.Add(IdCollection<DataIdCollection>("DataIds.csv"));
            collections.collections.Add(IdCollection<LevelZoneIdCollection>("LevelZoneIds.csv"));
            collections.collections.Add(IdCollection<HeatmapIdCollection>("HeatmapIds.csv"));

            Child<Session>(go.transform, "Session");
            Child<GameSettings>(go.transform, "Settings").mixer = new UnityEngine.Audio.AudioMixer();
            Child<Inventory>(go.transform, "Inventory");
            GameObject music = Child<MusicManager>(go.transform, "Music").gameObject;
            music.AddComponent<AudioSource>();
            // The music child pairs its AudioSource with the music volume setting; the hero below
            // uses the sound-effects setting instead.
            music.AddComponent<RespectAudioSettings>().id = SettingsUtility.SettingsId.AudioVolumeMusic;
            Child<CombatCamera>(go.transform, "Combat Camera");
            Child<SubstanceManager>(go.transform, "Substances");

            global.dictionary = ScriptableObject.CreateInstance<TQDictionary>();
            global.dictionary.wordList = Data("words.tsv");
            global.globalInteractions = Child<GlobalInteractions>(go.transform, "Global Interactions");
            // These two assignments must stay ahead of the hooks. AddCommandsToGlobal walks
            // itemDatabase.items and sets the hero's reticles, and AddExtrasToGlobal fills the
            // hero's WalkSounds and FPSSoundController lists.
            global.itemDatabase = BuildItems(itemIds);
            global.heroPrefab = BuildHero();
            AddCommandsToGlobal(go, global);
            AddCombatToGlobal(go, global);
            AddLevelsToGlobal(go, global);
            AddExtrasToGlobal(go, global);
            return go;
        }

        /// <summary>
        /// The hero: body with movement, look, interaction, health and a heatmap tracker, and a camera at
        /// eye height.
        /// </summary>
        private static Player BuildHero()
        {
            var go = new GameObject("Hero");
            go.tag = "Player";
            Player player = go.AddComponent<Player>();
            player.movement = go.AddComponent<FPSController>();
            go.AddComponent<FPSInput>();
            // Horizontal look sits on the body and vertical look on the camera child, so turning
            // the body carries the camera with it.
            player.mouseX = go.AddComponent<FPSMouseLook>();
            player.mouseX.axes = FPSMouseLook.RotationAxes.MouseX;
            player.interaction = go.AddComponent<Interaction>();
            go.AddComponent<MenuControls>();
            go.AddComponent<Health>();
            go.AddComponent<HeatmapPositionTracker>();
            go.AddComponent<AudioSource>();
            go.AddComponent<RespectAudioSettings>().id = SettingsUtility.SettingsId.AudioVolumeSfx;
            // The sound controller is linked to the WalkSounds added on the same object.
            go.AddComponent<FPSSoundController>().walkSoundClips = go.AddComponent<WalkSounds>();
            // The body is kinematic so physics never moves it; FPSController sets
            // transform.position itself each frame.
            go.AddComponent<Rigidbody>().isKinematic = true;
            var body = go.AddComponent<BoxCollider>();
            // With its centre at 0.9 and a height of 1.8, the box spans from the transform's
            // height up to 1.8 above it, matching FPSController placing the transform at ground
            // height. GroundHeight skips these colliders as the hero's own.
            body.center = new Vector3(0f, 0.9f, 0f);
            body.size = new Vector3(0.6f, 1.8f, 0.6f);

            GameObject eyes = Child(go.transform, "Camera");
            eyes.tag = "MainCamera";
            // The eyes sit at 1.6, inside the top of the 1.8-high body box.
            eyes.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            eyes.AddComponent<Camera>();
            eyes.AddComponent<AudioListener>();
            eyes.AddComponent<FPSCameraBob>();
            player.mouseY = eyes.AddComponent<FPSMouseLook>();
            player.mouseY.axes = FPSMouseLook.RotationAxes.MouseY;
            player.equipPoint = Child(eyes.transform, "Equip Point").transform;
            return player;
        }

        /// <summary>
        /// One prefab per file under Data/Items: an object of the component named by its "Item"
        /// section's CLASS (Item when absent), with its object JSON, a model and a collider.
        /// </summary>
        private static ItemDatabase BuildItems(ItemIdCollection itemIds)
        {
            ItemDatabase database = ScriptableObject.CreateInstance<ItemDatabase>();
            foreach (string file in DataFiles("Items/"))
            {
                TextAsset json = Data(file);
                JsonObject info = JsonParser.Parse(json.text).GetObject("Item");
                // The component type is looked up by name in the FendaTo.TextQuest namespace of
                // the Item assembly. A file without CLASS gets a plain Item.
                Type type = typeof(Item).Assembly.GetType("FendaTo.TextQuest." + info.GetStringValue("CLASS", "Item"));
                var go = new GameObject(json.name);
                var item = (Item)go.AddComponent(type);
                item.objectInfoJson = json;
                // The ID entry is resolved against the item id collection read from ItemIds.csv.
                item.itemId = itemIds.Find(info.GetStringValue("ID"));
                // The child must keep the name Model, because AddCommandsToGlobal finds it by that
                // name to set its layer and add a CollisionModule.
                GameObject model = Child(go.transform, "Model");
                model.AddComponent<MeshRenderer>();
                model.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                model.AddComponent<ModelModule>();
                database.items.Add(item);
            }
            return database;
        }

        /// <summary>
        /// The names of the data files under a folder of Data/.
        /// </summary>
        public static IEnumerable<string> DataFiles(string folder)
        {
            // Resource names are filtered by the Data/ plus folder prefix, stripped of Data/ and
            // sorted. For example, Data/Items/X.json becomes Items/X.json, the form BuildItems
            // passes back to Data, so the item database follows this sorted order.
            return typeof(GamePrefabs).Assembly.GetManifestResourceNames()
                .Where(n => n.StartsWith("Data/" + folder))
                .Select(n => n.Substring("Data/".Length))
                .OrderBy(n => n);
        }

        #endregion
    }
}
