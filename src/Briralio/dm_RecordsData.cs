using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CUDLR;
using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Handles complete data of player's stats.
	/// </summary>
	public class RecordsData
	{
		/// <summary>
		/// List of data.
		/// </summary>
		[XmlArray]
		public List<RecordData> records;

		const string SAVE_DATA_DIR = "SaveData";
		const string VERSION_DIR = "Vanilla";
		const string FILE_NAME = "Records";

		const string LOG_TAG = "Record Datas";

		/// <summary>
		/// Constructor.
		/// </summary>
		public RecordsData()
		{
			// A fresh instance always starts with these three stats at zero; a successful
			// RetrieveData replaces the whole list.
			records = new List<RecordData>()
			{
				new RecordData( RecordType.TOTAL_ACTIVE_PLAY_SECONDS, 0 ),
				new RecordData( RecordType.SEEDS_DROPPED, 0 ),
				new RecordData( RecordType.TOTAL_ACTIVE_PLAY_COUNT, 0 ),
			};
		}

		/// <summary>
		/// Gets the sum of a statistic.
		/// </summary>
		public int GetTally( RecordType type )
		{
			// Look for the stats type
			for (int i = 0; i < records.Count; i++)
			{
				if (records[i].id == type)
				{
					// Only the first matching entry is read; a stat absent from the list reads as
					// 0.
					return records[i].tally;
				}
			}
			// Cannot find any
			return 0;
		}

		/// <summary>
		/// Add record on a particular stat type.
		/// </summary>
		public void TallyStat( RecordType type, int tally = 1 )
		{
			for (int i = 0; i < records.Count; i++)
			{
				if (records[i].id == type)
				{
					records[i].tally += tally;
					return;
				}
			}

			// Add new record data
			records.Add( new RecordData( type, tally ) );
			// New entries keep the list ordered by RecordType through RecordData's CompareTo.
			records.Sort();
		}


		/// <summary>
		/// Clear a particular stat type.
		/// </summary>
		public void ClearStat( RecordType type )
		{
			for (int i = 0; i < records.Count; i++)
			{
				if (records[i].id == type)
				{
					records[i].tally = 0;
					return;
				}
			}

			// Add new record data
			records.Add( new RecordData( type, 0 ) );
			records.Sort();
		}


		/// <summary>
		/// Write current stats data to a save file.
		/// </summary>
		public void SaveData()
		{
			ServiceLocator<SerializationProvider>.GetService().SerializeToFile( records, FILE_NAME, GetSaveDirectory( SAVE_DATA_DIR ), true );
		}

		/// <summary>
		/// Read stats data from a save file.
		/// </summary>
		public bool RetrieveData()
		{
			// Attempt to get data from Save Data folder
			List<RecordData> _records = ServiceLocator<SerializationProvider>.GetService().DeserializeFromFile<List<RecordData>>( FILE_NAME, GetLoadDirectory( SAVE_DATA_DIR ) );
			if (_records == null)
			{
				// Attempt to get data from legacy folder
				_records = ServiceLocator<SerializationProvider>.GetService().DeserializeFromFile<List<RecordData>>( FILE_NAME, GetLegacyLoadDirectory() );

				// Move data to Save Data folder
				if (_records != null)
				{
					records = _records;
					SaveData();
				}
			}

			// Check if data was fetched from either folders
			if (_records != null)
			{
				// When both folders fail, records keeps whatever it held, such as the three
				// default stats.
				records = _records;
				Debug.unityLogger.Log( LOG_TAG, GetPrintedList() );
				return true;
			}

			return false;
		}


		/// <summary>
		/// Retrieve string version of the stats
		/// </summary>
		public string GetPrintedList()
		{
			string returnString = string.Format( $"RECORDS:" );
			for (int i = 0; i < records.Count; i++)
			{
				returnString += string.Format( $"\n{records[i].id} = {records[i].tally}" );
			}
			return returnString;
		}

		string GetLegacyLoadDirectory()
		{
			// The legacy location is the base legacy directory itself, with no subfolder.
			return GameManager.GetLegacyLoadDirectory( string.Empty );
		}

		string GetLoadDirectory( string s )
		{
			return GameManager.GetLoadDirectory( new string[] { s } );
		}

		string GetSaveDirectory( string s )
		{
			return GameManager.GetSaveDirectory( new string[] { s } );
		}
	}

	/// <summary>
	/// Data on a particular player's stat.
	/// </summary>
	[Serializable, XmlRoot]
	public class RecordData : IComparable<RecordData>
	{

		[XmlAttribute( "ID" )]
		public RecordType id;
		[XmlAttribute( "Tally" )]
		public int tally;
		public RecordData()
		{
		}

		public RecordData( RecordType type, int tally )
		{
			this.id = type;
			this.tally = tally;
		}

		/// <summary>
		/// Orders by RecordType value only; tallies do not affect the order.
		/// </summary>
		int IComparable<RecordData>.CompareTo( RecordData other )
		{
			return id.CompareTo( other.id );
		}
	}
}
