using UnityEngine;
using Xunit;

public class ActionTests
{
	[Fact]
	public void NewGameHasFullBoardAndTime()
	{
		Play.Start();
		GameHost.Load("ActionScene");
		GameHost.Wait(1);
		Assert.Equal("SCORE: 0", Play.Label("ScoreText"));
		Assert.Equal("02:00", Play.Label("TimeText"));
		Assert.Empty(Engine.Errors);
	}
}
