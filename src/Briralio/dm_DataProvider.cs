/*
 * Looks up database entries by ID, by ID string, or by type. The base returns default or null for
 * every request, and the standard variant forwards each call to Databases.Database.Instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Briralio
{
	public class DataProvider : Service
	{

		public DataProvider() : base()
		{
		}

		public override void Cleanup()
		{

		}

		public virtual T GetEntry<T>( Databases.ID id ) where T : Databases.DatabaseEntry
		{
			return default(T);
		}


		public virtual T GetEntry<T>( string idString ) where T : Databases.DatabaseEntry
		{
			return default(T);
		}

		public virtual T[] GetEntries<T>() where T : Databases.DatabaseEntry
		{
			return null;
		}
	}

	public class DataProvider_Standard : DataProvider
	{
		public DataProvider_Standard() : base()
		{

		}

		public override T GetEntry<T>( Databases.ID id )
		{
			return Databases.Database.Instance.GetEntry<T>( id );
		}


		public override T GetEntry<T>( string idString )
		{
			return Databases.Database.Instance.GetEntry<T>( idString );
		}

		public override T[] GetEntries<T>()
		{
			return Databases.Database.Instance.GetEntries<T>();
		}
	}
}
