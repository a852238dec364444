namespace Briralio
{
	/// <summary>
	/// Started by SceneSetup with the other managers; nothing in the game asks anything of it yet.
	/// </summary>
	public class ShaderManager : Singleton<ShaderManager>
	{
	}
}
