using Xunit;
public class CoreDebugTmp
{
	[Fact]
	public void Dump()
	{
		TestGame.Reset();
		TestGame.Boot();
		System.IO.File.WriteAllText("/tmp/core/dbg/boot.log", TestGame.Log);
	}
}
