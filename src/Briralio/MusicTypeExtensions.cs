namespace Briralio
{
	public static class MusicTypeExtensions
	{
		/// <summary>
		/// Accents are the short one-shot cues (stage clear, game over and the evil accent), which
		/// the next-track cycle skips.
		/// </summary>
		public static bool IsAccent(this MusicType type)
		{
			switch(type)
			{
				case MusicType.StageClear:
				case MusicType.GameOver:
				case MusicType.EvilAccent:
					return true;

				default:
					return false;
			}
		}
	}
}
