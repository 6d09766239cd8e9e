/*
 * Wraps a Dictionary so every member locks on this instance, letting threads share it one call at
 * a time; as with Dictionary, the getter throws on a missing key and Add throws on a duplicate.
 */
using System.Collections.Generic;

namespace FendaTo.Common {
	public class ConcurrentDictionary<TKey, TValue> {
		private Dictionary<TKey, TValue> dict;

		public ConcurrentDictionary() {
			dict = new Dictionary<TKey, TValue>();
		}

		public TValue this[TKey key] {
			get { lock(this) { return dict[key]; } }
			set { lock(this) { dict[key] = value; } }
		}

		public int Count {
			get { lock(this) { return dict.Count; } }
		}

		public bool ContainsKey(TKey item) {
			lock (this) { return dict.ContainsKey(item); }
		}

		public void Add(TKey key, TValue val) {
			lock (this) { dict.Add(key, val); }
		}
		
		public void Remove(TKey key) {
			lock (this) { dict.Remove(key); }
		}
		
		public void Clear() {
			lock (this) { dict.Clear(); }
		}
		
		/// <summary>
		/// Copies the keys while the lock is held, so callers can loop over the snapshot while
		/// other threads change the dictionary.
		/// </summary>
		public TKey[] GetKeysArray() {
			lock(this) {
				TKey[] arr = new TKey[dict.Keys.Count];
				dict.Keys.CopyTo(arr, 0);
				return arr;
			}
		}
	}
}
