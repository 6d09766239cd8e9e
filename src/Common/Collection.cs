using System;
using System.Collections.Generic;
using UnityEngine;

namespace FendaTo.Common {
	/// <summary>
	/// A list asset of CollectionItems that a CollectionManager searches. Kept non-generic so
	/// one manager can hold collections of several item types.
	/// </summary>
	public abstract class Collection : ScriptableObject {
		/// <summary>
		/// Replaces the items with one per row of a CSV sheet whose header names the columns,
		/// at least Name and Hash.
		/// </summary>
		public abstract void Load(string sheet);
	}

	public abstract class Collection<T> : Collection where T : CollectionItem, new() {
		public List<T> items = new List<T>();

		/// <summary>
		/// Builds one item from a CSV row keyed by column name.
		/// </summary>
		public abstract T Create(Dictionary<string, string> csv);

		public override void Load(string sheet) {
			items = CsvParser.ParseCsvToDictionary(sheet).ConvertAll(row => Create(row));
		}

		/// <summary>
		/// The first item that matches, or null, so a manager can go on to its next collection.
		/// </summary>
		public T Find(Predicate<T> match) {
			return items.Find(match);
		}

		/// <summary>
		/// Looks up by exact name. An unknown name gives a None item (hash 0), which equals the
		/// None of every id type.
		/// </summary>
		public T Find(string name) {
			T item = items.Find(i => i.name == name);
			if (item == null) {
				item = new T();
				item.name = "None";
				item.hash = 0;
			}
			return item;
		}
	}
}
