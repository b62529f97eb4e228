/*
 * Starts the main scene with axis input held, pauses, and checks that time and Player1 freeze
 * until Continue.
 */
using UnityEngine;
using Xunit;

public class PauseTests : GameTest
{
	[Fact]
	public void PauseButtonStopsScaledTimeUntilContinue()
	{
		Do("click StartSceneJump.OnClickStart", "wait 0.1", "axis 1 1", "click StartSceneJump.OnClickPause");
		var player = GameObject.Find("Player1").transform;
		float time = Time.time, x = player.position.x;
		Do("wait 1");
		Assert.Equal(time, Time.time);
		Assert.Equal(x, player.position.x);
		Do("click StartSceneJump.OnClickContinue", "wait 0.2");
		// After continuing, x must gain more than 1 within the 0.2 wait.
		Assert.True(Time.time > time && player.position.x > x + 1);
	}
}
