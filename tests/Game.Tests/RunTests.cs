/*
 * Each test starts a default run the way the host does. GameSystem and InGameManager are added,
 * and one frame lets them create Character.Self. Tests then step frames at 60 a second or tap, and
 * check the scroll, jumps, time scale and each way a run ends.
 */
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
	readonly Character runner;

	public RunTests()
	{
		new GameObject("GameSystem").AddComponent<GameSystem>();
		new GameObject("InGameManager").AddComponent<InGameManager>();
		Frames(1);
		runner = Character.Self;
	}

	/// <summary>
	/// A press held for one frame, then a release held for one frame.
	/// </summary>
	void Tap()
	{
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(1);
	}

	/// <summary>
	/// Steps until the level has scrolled to the distance; there is no time limit.
	/// </summary>
	void RunTo(float distance)
	{
		while (LevelViewer.Self.viewerPosition < distance)
			Frames(1);
	}

	[Fact]
	public void RunnerRunsAsTheLevelScrolls()
	{
		Frames(180);

		// The level scrolls 320 units a game second.
		Assert.Equal(320f * Time.time, LevelViewer.Self.viewerPosition, 0);
		Assert.InRange(runner.Distance, LevelViewer.Self.viewerPosition - 10f, LevelViewer.Self.viewerPosition);
		Assert.Equal(new Vector3(200f, 96f, 0f), runner.Transform.position);
		// 180 frames is 3 s, draining 4 candy a second from 100.
		Assert.Equal(100f - 4f * 3f, runner.Status.CandyTime);
	}

	[Fact]
	public void TapJumpsAndThePartnerRepeatsItAtItsDistance()
	{
		Tap();
		Frames(10);
		Assert.Equal(Character.CONTROL.JUMP, runner.Control);
		float height = runner.Transform.position.y;
		Assert.True(height > 150f);
		Assert.Equal(96f, runner.mCandymon.Transform.position.y);

		// 80 units behind at 320 a second: a quarter of a second later.
		Frames(15);
		// The partner reaches the runner's height of 15 frames before.
		Assert.Equal(height, runner.mCandymon.Transform.position.y, 0);
		Assert.Equal(120f, runner.mCandymon.Transform.position.x);

		Frames(90);
		Assert.Equal(Character.CONTROL.RUN, runner.Control);
		Assert.Equal(96f, runner.Transform.position.y);
		Assert.Equal(96f, runner.mCandymon.Transform.position.y);
	}

	[Fact]
	public void NewLevelEasesTheTimeScaleOverASecondAndAPushHoldsUntilPopped()
	{
		// At 3000 the new level starts. The time scale eases from 1 to 1.2 over about 65 frames,
		// near 1.1 halfway.
		RunTo(3000f);
		Assert.Equal(1f, Time.timeScale);
		Frames(30);
		Assert.InRange(Time.timeScale, 1.05f, 1.15f);
		Frames(35);
		Assert.Equal(1.2f, Time.timeScale, 3);

		// A pushed speed overrides the eased scale until Pop brings back 1.2.
		runner.mSpeedControler.Push(2f);
		Frames(5);
		Assert.Equal(2f, Time.timeScale);
		runner.mSpeedControler.Pop();
		Frames(1);
		Assert.Equal(1.2f, Time.timeScale, 3);
	}

	[Fact]
	public void CandyRunningOutEndsTheRunWithTheGameOverPose()
	{
		// Half a second of candy is gone within 60 frames. The run is marked over only after the
		// game over pose, about 4 s later.
		runner.Status.CandyTime = 0.5f;
		Frames(60);
		Assert.Equal(Character.CONTROL.DEAD, runner.Control);
		Assert.True(runner.IsPlaying(CharacterModel.TYPE.GAMEOVER));
		Assert.False(InGameManager.Self.IsOver);

		Frames(60 * 4);
		Assert.True(InGameManager.Self.IsOver);
		Assert.Contains("Run over: score 0", Log.ToString());
	}

	[Fact]
	public void MissedGapEndsTheRunWithTheFall()
	{
		runner.Status.CandyTime = 1000f;
		// The gap in this level lies just past 8850, and the runner falls in; after 3 s he rests
		// at y -200.
		RunTo(8850f);
		Frames(30);
		Assert.Equal(Character.CONTROL.DEAD, runner.Control);
		Assert.True(HUD.Self.fallDown.activeSelf);

		Frames(60 * 3);
		Assert.Equal(-200f, runner.Transform.position.y);
		Assert.True(InGameManager.Self.IsOver);
	}

	[Fact]
	public void CandyRunningOutInTheJetBubbleAndRushEndsThemBeforeTheDeathIsChosen()
	{
		// Both items are placed on the runner, so he collects them in the next frames: rush makes
		// the time scale 10 and the jet bubble lifts him to y 240.
		CCSys.Spawn("item_rush", new Vector3(184f, 120f, 0f));
		CCSys.Spawn("item_jetbubble", new Vector3(184f, 120f, 0f));
		Frames(5);
		Assert.Equal(10f, Time.timeScale);
		Assert.Equal(240f, runner.Transform.position.y);

		// Running out of candy ends both modes first, so the time scale is back to 1 and the death
		// chosen is the fall.
		runner.Status.CandyTime = 0f;
		Frames(2);
		Assert.Equal(Character.CONTROL.DEAD, runner.Control);
		Assert.False(runner.mJetBubbleControler.IsIng || runner.mRushControler.IsIng);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(HUD.Self.fallDown.activeSelf);

		// The partner is called back to its place behind the runner.
		Frames(60);
		Assert.Equal(120f, runner.mCandymon.Transform.position.x, 1);
	}
}
