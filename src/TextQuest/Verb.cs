/*
 * Holds how an object answers one verb: its reply texts and how they advance, a session flag
 * written once the last reply is reached, word and item checks, item requirements and rewards, and
 * whether the object is removed afterwards. FromJson builds it from a data object, expanding
 * placeholder outputs through InteractiveObjectUtility, and ToJson writes a JSON object back.
 * Callers read Output for each reply, which advances a private index that Reset rewinds; Character
 * reads destroyAfter to decide on recycling.
 */
using StringExtensions = FendaTo.Common.StringExtensions;
using FendaTo.TextQuest;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaTo.Common;
using UnityEngine;
using Random = UnityEngine.Random;

namespace FendaTo.TextQuest {
[Serializable]
public class Verb : IJsonSerializable {
  public VerbType verb;
  public SuccessEffectId successEffect = SuccessEffectId.Text_Only;
  public OutputType outputType = OutputType.Default_Fail;
  public string customOutput = "Custom Output";
  public bool randomizeOutput = false;
  public bool resetOnInteract = true;
  /// <summary>
  /// DataId.None, or null, means Output never writes a session flag.
  /// </summary>
  public DataId outputId = DataId.None;
  public DataValueType dataValue = DataValueType.True;
  public List<string> outputs = new List<string>();
  public List<WordCheck> wordChecks = new List<WordCheck>();
  public List<ItemCheck> itemChecks = new List<ItemCheck>();
  public bool useAllRequiredItems = false;
  public List<ItemId> requiredItems = new List<ItemId>();
  public Transform itemSpawnPoint;
  public List<ItemCheck> items = new List<ItemCheck>();
  public List<RequiredItemInfo> requireItems = new List<RequiredItemInfo>();
  public List<ObtainableItemInfo> obtainableItems = new List<ObtainableItemInfo>();
  public bool obtainItemsOnce = true;
  public bool inInventoryOnly = false;
  public bool equippedOnly = false;
  public bool destroyAfter = false;
  /// <summary>
  /// Index of the next sequential reply; it only grows up to outputs.Count - 1 and returns to 0
  /// through Reset.
  /// </summary>
  private int outputIndex = 0;

  public Verb(JsonObject json = null) {
    if (json != null) {
      this.FromJson(json);
    }
  }

  /// <summary>
  /// Gets the output.
  /// </summary>
  /// <value>The output.</value>
  public string Output {
    get {
      // With outputs A, B, C, reads return A, B, C, then C again; the flag is written on the read
      // that returns the last entry and on every later read, and with one output on every read.
      // With randomizeOutput the text is random but the index still counts reads, so with three
      // outputs the flag starts on the third read. outputs must hold at least one entry.
      string output = this.outputs[this.randomizeOutput ? Random.Range(0, this.outputs.Count) : this.outputIndex];
      if (this.outputIndex >= this.outputs.Count - 1 && this.outputId != null && this.outputId != DataId.None) {
        UpdateOutputData();
      }
      // Holding at the last index is what makes the final reply repeat.
      if (this.outputIndex < this.outputs.Count - 1) {
        this.outputIndex++;
      }

      return output;
    }
  }

  /// <summary>
  /// Determines whether this verb requires a specific item by the object's ID.
  /// </summary>
  /// <returns><c>true</c> if this verb requires the specified item; otherwise, <c>false</c>.</returns>
  /// <param name="itemId">Identifier.</param>
  public bool RequiresItem(ObjectId itemId) {
    // Searches requireItems, not requiredItems, and is true once any entry's item equals itemId.
    return (this.requireItems.FirstOrDefault(ri => ri.item == itemId) != null);
  }

  /// <summary>
  /// Gets the required item by its ID if this verb requires that item.
  /// </summary>
  /// <returns>The required item info.</returns>
  /// <param name="id">ID of the required item.</param>
  public RequiredItemInfo GetRequiredItemInfo(ObjectId id) {
    // Same search as RequiresItem, returning the first match or null.
    return this.requireItems.FirstOrDefault(ri => ri.item == id);
  }

  /// <summary>
  /// Resets this verb, if it is set to reset on interact.
  /// </summary>
  public void Reset() {
    // When resetOnInteract is false the reply sequence keeps its position across interactions.
    if (this.resetOnInteract) {
      this.outputIndex = 0;
    }
  }

  /// <summary>
  /// Sets the DataBool from the output id and data value.
  /// </summary>
  public void UpdateOutputData() {
    // The data identifier's name is the session key; Toggle flips whatever is stored, and any
    // other value is written as the bool its enum name converts to.
    Session.SetBool(outputId.name, dataValue == DataValueType.Toggle ? !Session.GetBool(outputId.name) : dataValue.ToString().ToBool());
  }

  #region IJsonSerializable implementation
  public void FromJson(JsonObject json) {
    JsonString verbStr = json.GetString(InteractiveObjectUtility.VERB);
    JsonString effect = json.GetString(InteractiveObjectUtility.VERB_EFFECT);
    JsonBool randomizeOutput = json.GetBool(InteractiveObjectUtility.VERB_RANDOMIZE_OUTPUT);
    JsonBool outputReset = json.GetBool(InteractiveObjectUtility.VERB_OUTPUT_RESET);
    JsonBool useAllreqItems = json.GetBool(InteractiveObjectUtility.VERB_USE_ALL_REQUIRED_ITEMS);
    JsonString outputDataId = json.GetString(InteractiveObjectUtility.VERB_OUTPUT_DATA_ID);
    JsonBool outputDataValue = json.GetBool(InteractiveObjectUtility.VERB_OUTPUT_DATA_VALUE);
    JsonArray outputs = json.GetArray(InteractiveObjectUtility.VERB_OUTPUT);
    JsonObject wordChecks = json.GetObject(InteractiveObjectUtility.WORD_CHECK);
    JsonObject itemChecks = json.GetObject(InteractiveObjectUtility.ITEM_CHECK);
    JsonBool destroyAfter = json.GetBool(InteractiveObjectUtility.VERB_DESTROY_AFTER);

    // The verb must be set before the outputs loop, because placeholder entries are expanded using
    // it.
    this.verb = verbStr.Value.ToEnum<VerbType>();
    this.successEffect = effect.Value.ToEnum<SuccessEffectId>();
    this.randomizeOutput = randomizeOutput.Value;
    this.resetOnInteract = outputReset.Value;
    // The identifier is looked up only in the first DataId collection; an empty id or no
    // collections leaves DataId.None.
    if (!outputDataId.Value.IsNullOrEmpty() && CollectionManager.GetCollections<DataId>().Count > 0) {
      Collection<DataId> outputDataIdCollection = CollectionManager.GetCollections<DataId>()[0];
      this.outputId = outputDataIdCollection.Find(outputDataId.Value);
    }
    else {
      this.outputId = DataId.None;
    }
    // OUTPUT_DATA_VALUE may be a JSON bool, mapped through its True or False name, or a string as
    // ToJson writes it, parsed as a DataValueType with empty meaning True.
    if (outputDataValue != null) {
      this.dataValue = outputDataValue.Value.ToString().ToEnum<DataValueType>();
    }
    else {
      JsonString dataValue = json.GetString(InteractiveObjectUtility.VERB_OUTPUT_DATA_VALUE, string.Empty);
      this.dataValue = !dataValue.Value.IsNullOrEmpty() ? dataValue.Value.ToEnum<DataValueType>() : DataValueType.True;
    }
    var outputsList = new List<string>();
    for (int i = 0; i < outputs.Length; i++) {
      var output = outputs.GetStringAtIndex(i).Value;
      // The comparison is on lowercased text, so "Default" also expands; any other entry is kept
      // as written.
      switch (output.ToLower()) {
        case InteractiveObjectUtility.DEFAULT_OUTPUT:
        case "":
          output = InteractiveObjectUtility.GetDefaultOutput(this.verb);
          break;
        case InteractiveObjectUtility.DEFAULT_FAIL_OUTPUT:
          output = InteractiveObjectUtility.GetDefaultFailure(this.verb);
          break;
        }
        // A two-character backslash-n sequence in the data becomes a real line break, so the
        // stored text Hi, backslash, n, there ends up as two lines.
        string[] lines = output.Split(new string[] {"\\n"}, StringSplitOptions.None);
				string line = string.Empty;
				for (int j = 0; j < lines.Length; j++) {
					line += lines[j];
					if (j < lines.Length - 1) {
						line += "\n";
					}
				}
				outputsList.Add(line);
    }
    // outputs is replaced outright, while the word and item checks below are appended to whatever
    // those lists already hold.
    this.outputs = outputsList;
    this.useAllRequiredItems = useAllreqItems.Value;
    this.destroyAfter = destroyAfter.Value;

    // Checks arrive as a JSON object whose members are read by position, matching the "0", "1"
    // keys ToJson writes.
    if (wordChecks != null) {
      for (int i = 0; i < wordChecks.Length; i++) {
        this.wordChecks.Add(new WordCheck(wordChecks.GetObjectAtIndex(i)));
      }
    }

    if (itemChecks != null) {
      for (int i = 0; i < itemChecks.Length; i++) {
        this.itemChecks.Add(new ItemCheck(itemChecks.GetObjectAtIndex(i)));
      }
    }
  }

  /// <summary>
  /// Outputs are written with their real line breaks rather than the backslash-n form FromJson
  /// accepts, and the data value always as a string.
  /// </summary>
  public JsonObject ToJson() {
    JsonObject json = new JsonObject();
    json.Add(InteractiveObjectUtility.VERB, new JsonString(this.verb.ToString()));
    json.Add(InteractiveObjectUtility.VERB_EFFECT, new JsonString(this.successEffect.ToString()));
    json.Add(InteractiveObjectUtility.VERB_RANDOMIZE_OUTPUT, new JsonBool(this.randomizeOutput));
    json.Add(InteractiveObjectUtility.VERB_OUTPUT_RESET, new JsonBool(this.resetOnInteract));
    json.Add(InteractiveObjectUtility.VERB_USE_ALL_REQUIRED_ITEMS, new JsonBool(this.useAllRequiredItems));
    json.Add(InteractiveObjectUtility.VERB_OUTPUT_DATA_ID, new JsonString(this.outputId.name));
    json.Add(InteractiveObjectUtility.VERB_OUTPUT_DATA_VALUE, new JsonString(this.dataValue.ToString()));
    JsonArray outputs = new JsonArray();
    this.outputs.ForEach(o => outputs.Add(new JsonString(o)));
    json.Add(InteractiveObjectUtility.VERB_OUTPUT, outputs);
    json.Add(InteractiveObjectUtility.VERB_REQUIRE_EQUIPPED, new JsonBool(this.equippedOnly));
    json.Add(InteractiveObjectUtility.VERB_OBTAIN_ITEMS_ONCE, new JsonBool(this.obtainItemsOnce));
    json.Add(InteractiveObjectUtility.VERB_DESTROY_AFTER, new JsonBool(this.destroyAfter));

    JsonArray requiredItems = new JsonArray();
    JsonArray obtainableItems = new JsonArray();
    JsonObject itemChecks = new JsonObject();
    JsonObject wordChecks = new JsonObject();
    for (int i = 0; i < this.requireItems.Count; i++) {
      requiredItems.Add(new JsonString(this.requireItems[i].item.ToString()));
    }
    for (int j = 0; j < this.items.Count; j++) {
      obtainableItems.Add(this.items[j].ToJson());
    }
    for (int k = 0; k < this.itemChecks.Count; k++) {
      itemChecks.Add(k.ToString(), this.itemChecks[k].ToJson());
    }
    for (int l = 0; l < this.wordChecks.Count; l++) {
      wordChecks.Add(l.ToString(), this.wordChecks[l].ToJson());
    }

    json.Add(InteractiveObjectUtility.VERB_REQUIRED_ITEMS, requiredItems);
    json.Add(InteractiveObjectUtility.VERB_OBTAINABLE_ITEMS, obtainableItems);
    json.Add(InteractiveObjectUtility.ITEM_CHECK, itemChecks);
    json.Add(InteractiveObjectUtility.WORD_CHECK, wordChecks);
    return json;
  }
  #endregion
}
}
