/*
 * Groups eight string-keyed dictionaries of session data, from profile strings and flags to
 * inventory entries, item coordinates and container contents, into one object. The constructor
 * either copies a given collection or starts with empty dictionaries, and ClearInfo empties every
 * dictionary in place.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FendaTo.TextQuest {
  public class SessionInfoCollection {
    public Dictionary<string, string> sessionInfo = new Dictionary<string, string>();
    public Dictionary<string, bool> bools = new Dictionary<string, bool>();
    public Dictionary<string, float> floats = new Dictionary<string, float>();
    public Dictionary<string, int> ints = new Dictionary<string, int>();
    public Dictionary<string, string> strings = new Dictionary<string, string>();
    public Dictionary<string, InventoryItem> inventory = new Dictionary<string, InventoryItem>();
    public Dictionary<string, ItemCoordinate> coordinates = new Dictionary<string, ItemCoordinate>();
    public Dictionary<string, ContainerContents> containers = new Dictionary<string, ContainerContents>();

    public SessionInfoCollection(SessionInfoCollection collection = null) {
      if (collection != null) {
        // Each dictionary is new, so adding or removing keys in the copy leaves the source
        // unchanged. The values themselves are not cloned, so any value of a reference type stays
        // shared between both collections.
        this.sessionInfo = new Dictionary<string, string>(collection.sessionInfo);
        this.bools = new Dictionary<string, bool>(collection.bools);
        this.floats = new Dictionary<string, float>(collection.floats);
        this.ints = new Dictionary<string, int>(collection.ints);
        this.strings = new Dictionary<string, string>(collection.strings);
        this.inventory = new Dictionary<string, InventoryItem>(collection.inventory);
        this.coordinates = new Dictionary<string, ItemCoordinate>(collection.coordinates);
        this.containers = new Dictionary<string, ContainerContents>(collection.containers);
      } else {
        // With no source collection, every field gets a fresh empty dictionary.
        this.sessionInfo = new Dictionary<string, string>();
        this.bools = new Dictionary<string, bool>();
        this.floats = new Dictionary<string, float>();
        this.ints = new Dictionary<string, int>();
        this.strings = new Dictionary<string, string>();
        this.inventory = new Dictionary<string, InventoryItem>();
        this.coordinates = new Dictionary<string, ItemCoordinate>();
        this.containers = new Dictionary<string, ContainerContents>();
      }
    }

    /// <summary>
    /// Empties the existing dictionaries rather than replacing them, so code holding a reference to
    /// one of them sees it emptied too.
    /// </summary>
    public void ClearInfo() {
      sessionInfo.Clear();
      bools.Clear();
      floats.Clear();
      ints.Clear();
      strings.Clear();
      inventory.Clear();
      coordinates.Clear();
      containers.Clear();
    }
  }
}
