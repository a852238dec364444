using System;
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Data asset mapping each key to one value, kept as a list of pairs. A key without an entry
	/// gives the value type's default (null for assets).
	/// </summary>
	public class DictionaryDatabase<TKey, TValue> : ScriptableObject
	{
		[Serializable]
		public class Entry
		{
			public TKey key;
			public TValue value;
		}

		[SerializeField]
		private Entry[] entries = new Entry[0];

		public TValue GetElementAt( TKey key )
		{
			for (int i = 0; i < entries.Length; i++)
			{
				if (EqualityComparer<TKey>.Default.Equals( entries[i].key, key ))
				{
					return entries[i].value;
				}
			}
			return default(TValue);
		}
	}
}
