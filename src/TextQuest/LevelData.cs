/*
 * Collects one level's saved state: item placements in a list and container contents keyed by
 * name. FromJson reads the containers object and the coordinates array, and ToJson writes those
 * same two keys, so its output reloads through FromJson.
 */
using System.Collections.Generic;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class LevelData : IJsonSerializable
    {
        public List<ItemCoordinate> items = new List<ItemCoordinate>();
        public Dictionary<string, ContainerContents> containers = new Dictionary<string, ContainerContents>();

        public LevelData(JsonObject json = null)
        {
            if (json != null)
                FromJson(json);
        }

        public void FromJson(JsonObject json)
        {
            JsonObject containerPackage = json.GetObject("containers");
            JsonArray items = json.GetArray("coordinates");

            foreach (string key in containerPackage.Names)
            {
                JsonObject package = containerPackage.GetObject(key);
                // FromJson adds to the existing collections instead of replacing them, and
                // Dictionary.Add throws ArgumentException for a key that is already present. A
                // second FromJson call on the same instance therefore throws here.
                containers.Add(key, new ContainerContents(package));
            }

            // Coordinates are appended in array order after any items already in the list.
            foreach (JsonObject item in items.ObjectValues)
                this.items.Add(new ItemCoordinate(item));
        }

        public JsonObject ToJson()
        {
            JsonObject json = new JsonObject();

            JsonObject containerPackage = new JsonObject();
            JsonArray items = new JsonArray();

            foreach (string key in containers.Keys)
                containerPackage.Add(key, containers[key].ToJson());

            foreach (ItemCoordinate item in this.items)
                items.Add(item.ToJson());

            json.Add("containers", containerPackage);
            json.Add("coordinates", items);

            return json;
        }
    }
}
