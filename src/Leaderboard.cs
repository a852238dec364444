using UnityEngine;
using Briralio;

/// <summary>
/// Represents a list of rankable infos of a specified type that sorts
/// itself in descending order.
/// </summary>
public class Leaderboard<T> where T : class , IRankable
{
	/// <summary>
	/// The name of the save directory.
	/// </summary>
	public const string DIRECTORY = "Leaderboards";
	private const string VERSION_DIR = "Vanilla";
	private const string SAVE_DATA_DIR = "SaveData";
	const string NO_NAME = "~";
	const string LOG_TAG = "Leaderboard";

	private T[] infos;

	string GetLegacyLoadDirectory()
	{
		return GameManager.GetLegacyLoadDirectory( DIRECTORY );
	}

	string GetLoadDirectory()
	{
		return GameManager.GetLoadDirectory( new string[] { SAVE_DATA_DIR, DIRECTORY } );
	}

	string GetSaveDirectory()
	{
		return GameManager.GetSaveDirectory( new string[] { SAVE_DATA_DIR, DIRECTORY } );
	}

	/// <summary>
	/// Sort the infos in descending order.
	/// </summary>
	public void RankData()
	{
		// Comparing b to a puts the highest Points first; equal scores keep no guaranteed order
		// because Array.Sort is unstable.
		System.Array.Sort<T>( infos, ( a, b ) => b.Points.CompareTo( a.Points ) );
	}


	/// <summary>
	/// Saves the infos to a file with the given name. Note that this save method SORTS the data.
	/// </summary>
	/// <param name="fileName">Name of the save file.</param>
	public void SaveData( string fileName )
	{
		// Sorting happens before every write, so a saved file is always in descending order even
		// after AttemptAddingRankable.
		RankData();
		ServiceLocator<SerializationProvider>.GetService().SerializeToFile( infos, fileName, GetSaveDirectory(), true );
	}

	/// <summary>
	/// Loads the infos from a file with the given name.
	/// </summary>
	/// <param name="fileName">Name of the save file.</param>
	/// <returns>True if any data was loaded.</returns>
	public bool RetrieveData( string fileName )
	{
		// Attempt to get a leaderboard from Save Data folder
		infos = ServiceLocator<SerializationProvider>.GetService().DeserializeFromFile<T[]>( fileName, GetLoadDirectory() );
		if (infos == null)
		{
			// Attempt to get a leaderboard from Leaderboards folder
			infos = ServiceLocator<SerializationProvider>.GetService().DeserializeFromFile<T[]>( fileName, GetLegacyLoadDirectory() );

			// Move leaderboards to Save Data folder
			if (infos != null)
			{
				// Data found only in the legacy folder is written back to the SaveData folder, so
				// the next load finds it there first.
				SaveData( fileName );
			}
		}

		// Check if nothing was loaded
		if (infos == null)
		{
			// On a failed load infos is left null, and every later method that walks infos will
			// throw until SetInfos or a successful load.
			return false;
		}

		Debug.unityLogger.Log( LOG_TAG, GetPrintedList( fileName ) );

		return true;
	}

	/// <summary>
	/// Sets the infos to a specified array of infos.
	/// </summary>
	public void SetInfos( T[] infos )
	{
		this.infos = infos;
	}

	/// <summary>
	/// Attempts to add a new high score to the leaderboard. This method DOES NOT SORT the infos if new rankable is added.
	/// </summary>
	public bool AttemptAddingRankable( T newRankable )
	{
		// Starting at int.MaxValue means an empty array keeps that value, so nothing can be added
		// to an empty leaderboard.
		int lowestScore = int.MaxValue;

		// find the lowest score on leaderboard
		for (int i = 0; i < infos.Length; i++)
		{
			if (lowestScore > infos[i].Points)
			{
				lowestScore = infos[i].Points;
			}
		}

		// Check if it is able to make it on the leaderboard
		if (lowestScore >= newRankable.Points)
			return false;

		// replace the lowest score with the new data
		for (int i = 0; i < infos.Length; i++)
		{
			// Only the first entry holding the lowest score is replaced; with ties at the bottom,
			// e.g. two 10s, one stays.
			if (infos[i].Points < newRankable.Points && infos[i].Points == lowestScore)
			{	
				infos[i] = newRankable;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True only when the new score beats the current lowest entry; a score equal to the lowest is
	/// not a high score.
	/// </summary>
	public bool IsHighscore( T newRankable )
	{
		// Find the lowest score on leaderboard
		int lowestScore = int.MaxValue;
		for (int i = 0; i < infos.Length; i++)
		{
			if (lowestScore > infos[i].Points)
			{
				lowestScore = infos[i].Points;
			}
		}

		// Compare with the lowest score
		for (int i = 0; i < infos.Length; i++)
		{
			if (infos[i].Points < newRankable.Points && infos[i].Points == lowestScore)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Return all the infos of the leaderboard.
	/// </summary>
	public T[] GetAllInfo()
	{
		return infos;
	}


	/// <summary>
	/// Retrieves an info by its name. Returns null if cannot find one.
	/// </summary>
	public T GetByName( string name )
	{
		return System.Array.Find( infos, ( r ) => r.Name == name );
	}

	/// <summary>
	/// Check if any point is below the value
	/// </summary>
	bool IsLowerScore( int score )
	{
		// Compare with the lowest score
		for (int i = 0; i < infos.Length; i++)
		{
			// True as soon as any entry is strictly below score; an empty leaderboard returns
			// false.
			if (infos[i].Points < score)
			{
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Gets a string representation of the leaderboard.
	/// </summary>
	public string GetPrintedList()
	{
		string returnString = string.Empty;
		for (int i = 0; i < infos.Length; i++)
		{
			returnString += string.Format( "\n•({0}) {1}: {2}", (i + 1).ToString(), infos[i].Name, infos[i].Points );
		}
		return returnString;
	}

	string GetPrintedList( string fileName )
	{
		string returnString = string.Format( "{0}:", fileName );
		for (int i = 0; i < infos.Length; i++)
		{
			returnString += string.Format( "\n•({0}) {1}: {2}", (i + 1).ToString(), infos[i].Name, infos[i].Points );
		}
		return returnString;
	}

	bool IsUnrankedName( string s )
	{
		// A null, empty or "~" name counts as unranked.
		return s.IsNullOrEmpty() || s == NO_NAME;
	}
}
