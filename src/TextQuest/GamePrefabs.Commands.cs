#region Using Statements

using FendaTo.Common;
using UnityEngine;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The typed commands' part of the prefabs: the reticles, the global interactions and
    /// the item prefabs' inspector values that their JSON does not hold.
    /// </summary>
    public static partial class GamePrefabs
    {
        #region Methods

        static partial void AddCommandsToGlobal(GameObject go, Global global)
        {
            // Missing art: blank placeholder reticles, so that the HUD can tell them apart.
            global.heroPrefab.interaction.normalReticle = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
            global.heroPrefab.interaction.interactableReticle = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero);

            foreach (string file in new[] { "Objects/Self.json", "Objects/Hands.json" })
            {
                TextAsset json = Data(file);
                GameObject child = Child(global.globalInteractions.transform, json.name);
                Item item = child.AddComponent<Item>();
                item.objectInfoJson = json;
                global.globalInteractions.globalInteractions.Add(item);
            }

            foreach (Item item in global.itemDatabase.items)
            {
                // Interaction finds what it hits by its layer and its CollisionModule.
                GameObject model = item.transform.Find("Model").gameObject;
                model.layer = GlobalVariables.LayerInteractive;
                model.AddComponent<CollisionModule>();

                switch (item)
                {
                    case Lantern lantern:
                        model.AddComponent<SpriteRenderer>();
                        model.AddComponent<SpriteModule>();
                        lantern.lightSource = model.AddComponent<Light>();
                        lantern.lightSource.enabled = false;
                        break;
                    case Clothing clothing:
                        clothing.clothingId = AppearanceIds.Wizard;
                        break;
                    case AppearanceItem note:
                        note.role = AppearanceIds.Wizard;
                        note.rejection = "The runes on the OBJECTNAME mean nothing to you. Perhaps a wizard could read them.";
                        break;
                }
            }
        }

        #endregion
    }
}
