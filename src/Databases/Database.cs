using System.Collections.Generic;

namespace Databases {
	/// <summary>
	/// The shared entry database: its entries (built by a DatabaseEntryFactoryDelegate) looked up
	/// by id and type. Nothing in the game fills it yet, so lookups find nothing.
	/// </summary>
	public class Database {
		private static Database instance;

		private List<DatabaseEntry> entries = new List<DatabaseEntry>();

		public static Database Instance {
			get {
				if(instance == null)
					instance = new Database();
				return instance;
			}
		}

		public T GetEntry<T>(ID id) where T : DatabaseEntry {
			return GetEntry<T>(id.Value);
		}

		/// <summary>
		/// The first entry of type T with the id, or null.
		/// </summary>
		public T GetEntry<T>(string idString) where T : DatabaseEntry {
			foreach(DatabaseEntry entry in entries) {
				T typed = entry as T;
				if(typed != null && typed.ID != null && typed.ID.Value == idString)
					return typed;
			}
			return null;
		}

		public T[] GetEntries<T>() where T : DatabaseEntry {
			List<T> result = new List<T>();
			foreach(DatabaseEntry entry in entries) {
				T typed = entry as T;
				if(typed != null)
					result.Add(typed);
			}
			return result.ToArray();
		}
	}
}
