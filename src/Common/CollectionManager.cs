/*
 * Gives static, scene-wide lookup of CollectionItems across every enabled CollectionManager. Each
 * manager adds itself to the shared managers list in OnEnable and leaves it in OnDisable. The
 * static Find, FindAll and GetCollection methods all go through GetCollections, which walks those
 * managers in list order and keeps each collection that is a Collection<T>. Outside play mode,
 * when the list is empty, GetCollections first fills it from the scene's CollectionManager
 * objects. The instance Add and Remove methods edit one manager's own collections list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FendaTo.Common {
	public class CollectionManager : MonoBehaviour {

		private const string WARNING_MISSING_MANAGER = "Please add a CollectionManager to the scene to enable selection of existing CollectionItems.";
		
		public List<Collection> collections = new List<Collection>();

		/// <summary>
		/// Shared by all instances; entries change only in OnEnable, OnDisable and the edit-mode
		/// fill in GetCollections.
		/// </summary>
		private static List<CollectionManager> managers = new List<CollectionManager>();

		/// <summary>
		/// Searches collections in the order GetCollections returns them and stops at the first
		/// hit, so if two collections hold a match, the one under the earlier manager in the list
		/// wins; returns null when nothing matches.
		/// </summary>
		public static T Find<T>(Predicate<T> match) where T : CollectionItem, new() {
			T item = null;

			List<Collection<T>> allCollections = GetCollections<T>();
			foreach (Collection<T> collection in allCollections) {
				item = collection.Find(match);
				if (item != null)
					break;
			}

			return item;
		}

		public static T Find<T>(CollectionItem item) where T : CollectionItem, new() {
			return Find<T>(i => i == item);
		}

		public static T Find<T>(int hash) where T : CollectionItem, new() {
			return Find<T>(i => i.hash == hash);
		}

		public static T Find<T>(string name) where T : CollectionItem, new() {
			return Find<T>(i => i.name == name);
		}

		public static List<T> FindAll<T>(List<T> defaultItems = null) where T : CollectionItem, new() {

			List<T> items = new List<T>();

			if (defaultItems != null)
				items.AddRange(defaultItems);

			List<Collection<T>> allCollections = GetCollections<T>();
			allCollections.ForEach(c => {
				items.AddRange(c.items);
			});

			return items;
		}

		/// <summary>
		/// After any defaultItems, builds one new T1 per T2 item and copies only hash and name into
		/// it, which is why T1 needs the new() constraint.
		/// </summary>
		public static List<T1> FindAll<T1,T2>(List<T1> defaultItems = null) 
			where T1 : CollectionItem, new()
			where T2 : CollectionItem, new()
		{
			List<T1> items = new List<T1>();
			
			if (defaultItems != null)
				items.AddRange(defaultItems);
			
			List<T2> otherItems = FindAll<T2>();
			otherItems.ForEach(o => {
				T1 item = new T1();
				item.hash = o.hash;
				item.name = o.name;
				items.Add(item);
			});
			
			return items;
		}

		public static Collection<T> GetCollection<T>() where T : CollectionItem, new() {
			List<Collection<T>> collections = GetCollections<T>();
			// Gives the first matching collection, or null when no manager holds a Collection<T>.
			return (collections != null && collections.Count > 0 ? collections[0] : null);
		}

		public static List<Collection<T>> GetCollections<T>() where T : CollectionItem, new() {

			List<Collection<T>> collections = new List<Collection<T>>();

			// Outside play mode an empty list is filled from the scene's CollectionManager
			// objects; once filled, it is reused on later calls.
			if (!Application.isPlaying && managers.Count == 0)
				managers.AddRange(GameObject.FindObjectsOfType<CollectionManager>());

			if (managers.Count > 0) {
				foreach (CollectionManager manager in managers) {
					manager.collections.ForEach(c => {
						if (c is Collection<T>)
							collections.Add(c as Collection<T>);
					});
				}
			} else {
				Debug.LogWarning(WARNING_MISSING_MANAGER);
			}

			return collections;
		}

		public void Add(Collection collection) {
			if (!collections.Contains(collection))
				collections.Add(collection);
		}

		/// <summary>
		/// The parameter shadows the field, so the loop walks the passed list, and each Add(c) puts
		/// c into this manager's field unless it is already there.
		/// </summary>
		public void Add(List<Collection> collections) {
			collections.ForEach(c => {
				Add(c);
			});
		}

		public void Remove(Collection collection) {
			collections.Remove(collection);
		}

		public void Remove(List<Collection> collections) {
			collections.ForEach(c => {
				Remove(c);
			});
		}

		private void OnEnable() {
			if (!managers.Contains(this))
				managers.Add(this);
		}

		private void OnDisable() {
			managers.Remove(this);
		}
	}
}
