using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Briralio
{
	/// <summary>
	/// Lets a BinaryFormatter build only the types of the binary saves (records, leaderboards and the
	/// profile) and refuses any other type named in the file.
	/// </summary>
	public class SaveDataBinder : SerializationBinder
	{
		static readonly Type[] SAVE_TYPES = { typeof(List<RecordData>), typeof(RecordData), typeof(RecordType), typeof(PlayerData), typeof(BriralioSaveData) };

		public override Type BindToType (string assemblyName, string typeName)
		{
			Type type = Array.Find(SAVE_TYPES, t => t.FullName == typeName);
			if(type == null)
				throw new SerializationException("Type " + typeName + " is not a save type");
			return type;
		}
	}
}
