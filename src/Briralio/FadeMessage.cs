/*
 * Bundles a target alpha with optional text and icon; omitted text falls back to EMPTY and the
 * icon to SpriteType.Acorn.
 */
namespace Briralio
{
	public struct FadeMessage
	{
		private const string EMPTY = "";

		public SpriteType icon;
		public string display;
		public float targetAlpha;


		public FadeMessage (float targetAlpha, string display = EMPTY, SpriteType spriteType = SpriteType.Acorn)
		{
			this.display = display;
			this.targetAlpha = targetAlpha;
			icon = spriteType;
		}
	}
}
