/*
 * Checks three small parts: TimeoutTimer counts unscaled time, TimeControler calls its end only
 * after its delay and duration, and Vector3Util measures in x and y only.
 */
using UnityEngine;
using Xunit;

public class SmallPartsTests : GameTest
{
	[Fact]
	public void TimeoutTimerRunsInRealTime()
	{
		// With the time scale at 0, the 1 s timeout still ends after about 60 frames.
		Time.timeScale = 0f;
		TimeoutTimer.Reset(1f);
		Frames(30);
		Assert.False(TimeoutTimer.IsTimeout);
		Frames(31);
		Assert.True(TimeoutTimer.IsTimeout);
	}

	[Fact]
	public void TimeControlerCountsDownAfterItsDelay()
	{
		bool ended = false;
		TimeControler timer = new TimeControler(null);
		// A delay of 0.5 s and a length of 1 s end after 90 steps: 80 are not enough, 95 are.
		timer.Begin(1f, null, () => ended = true, 0.5f);
		for (int i = 0; i < 80; i++)
		{
			Engine.Step();
			timer.Process();
		}
		Assert.False(ended);
		for (int i = 0; i < 15; i++)
		{
			Engine.Step();
			timer.Process();
		}
		Assert.True(ended);
	}

	[Fact]
	public void Vector3UtilIgnoresDepth()
	{
		Vector3 a = new Vector3(1f, 1f, 5f);
		Vector3 b = new Vector3(4f, 5f, -7f);

		Assert.Equal(5f, Vector3Util.DistanceXY(a, b));
		Assert.Equal(25f, Vector3Util.SquaredDistanceXY(a, b));
		// The offset (3, 4) divided by its length 5.
		Assert.Equal(new Vector2(0.6f, 0.8f), Vector3Util.NormalXY(a, b));
		// Points at the same x and y give a zero vector.
		Assert.Equal(Vector2.zero, Vector3Util.NormalXY(a, new Vector3(1f, 1f, 0f)));
	}
}
