using Xunit;
namespace Game.Tests.World
{
public class WorldProbe
{
	[Fact]
	public void P()
	{
		bool ok = GameWorld.Login();
		bool started = GameWorld.Run(() => Boot.SceneStarted("World"), 30f);
		System.IO.File.WriteAllText("/tmp/wprobe.txt", ok + " " + started + " " + GameWorld.Sequence.nowScene + "\n" + string.Join("\n----\n", GameWorld.Errors));
	}
}
}
