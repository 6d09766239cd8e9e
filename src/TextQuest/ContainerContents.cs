/*
 * Holds the items inside one container as a list of ItemId values, with an empty flag and a string
 * id. It can be built from JSON, whose INITIAL_ITEMS array of names is resolved through
 * CollectionManager.Find, or from a comma-delimited string of names. ToJson writes the same array,
 * so its output reloads through FromJson.
 */
using System;
using System.Collections.Generic;
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest
{
    [Serializable]
    public class ContainerContents : IJsonSerializable
    {
        public bool empty;
        public List<ItemId> contents = new List<ItemId>();
        public string id = string.Empty;

        public ContainerContents(JsonObject json = null)
        {
            if (json != null)
                FromJson(json);
        }

        public ContainerContents(bool isEmpty, string delimitedContents)
        {
            empty = isEmpty;
            // When isEmpty is true the string is never read, so it may be null or blank.
            if (isEmpty == false)
            {
                string[] itemNames = delimitedContents.Split(',');
                foreach (string item in itemNames)
                {
                    // A name that resolves to ItemId.None is logged and left out of the list.
                    if (CollectionManager.Find<ItemId>(item) != ItemId.None)
                        contents.Add(CollectionManager.Find<ItemId>(item));
                    else
                        Debug.LogWarning(item + " is not an ItemId! Skipping.");
                }
            }
        }

        public string ContentsAsString
        {
            get
            {
                string contentString = string.Empty;
                foreach (ItemId item in contents)
                    contentString += item.name + ",";

                // Drops the trailing comma: items named A and B build "A,B," and return "A,B". An
                // empty list returns an empty string.
                contentString = contentString.Trim(',');

                return contentString;
            }
        }

        public void FromJson(JsonObject json)
        {
            JsonArray items = json.GetArray("INITIAL_ITEMS");

            foreach (string itemName in items.RawStringValues)
                contents.Add(CollectionManager.Find<ItemId>(itemName));

            empty = contents.Count == 0;
        }

        public JsonObject ToJson()
        {
            JsonObject json = new JsonObject();

            JsonArray items = new JsonArray();
            foreach (ItemId item in contents)
                items.Add(new JsonString(item.name));

            json.Add("INITIAL_ITEMS", items);

            return json;
        }
    }
}
