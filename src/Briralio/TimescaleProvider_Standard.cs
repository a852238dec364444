namespace Briralio
{
	/// <summary>
	/// Eases the game time scale toward the normal scale times the slow-motion mods each frame,
	/// unless a pause source holds it at zero.
	/// </summary>
	public class TimescaleProvider_Standard : TimescaleProvider
	{
		public TimescaleProvider_Standard () : base() {}

		public override void m_Update ()
		{
			if(!ShouldBePaused)
				UpdateGameTimescale();
		}
	}
}
