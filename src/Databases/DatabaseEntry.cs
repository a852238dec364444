namespace Databases {
	/// <summary>
	/// Base of the database rows; each row has an id.
	/// </summary>
	public class DatabaseEntry {
		public ID ID { get; protected set; }
	}
}
