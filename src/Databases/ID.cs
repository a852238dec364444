namespace Databases {
	/// <summary>
	/// Typed id of a database entry, wrapping its id string.
	/// </summary>
	public class ID {
		public string Value { get; private set; }
	}
}
