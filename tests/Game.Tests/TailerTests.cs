using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class TailerTests : GameTest
{
	readonly Character runner;

	public TailerTests()
	{
		new GameObject("GameSystem").AddComponent<GameSystem>();
		new GameObject("InGameManager").AddComponent<InGameManager>();
		runner = Character.Self;
	}

	/// <summary>
	/// The run starts past the level's objects, where only what a test puts meets the runner (level
	/// speed 1.6: times are game time); the objects the jump spawned go back to their pools.
	/// </summary>
	void Quiet()
	{
		LevelViewer.Self.viewerPosition = 17000f;
		LevelViewer.Self.GoalX = float.MaxValue;
		Frames(2);
		foreach (CCPool pool in CCSys.pools.Values)
			pool.ForEach(go => { Holoville.HOTween.HOTween.Kill(go.transform); pool.Unspawn(go); }, true);
		InGameManager.Self.Score = 0;
		Frames(1);
	}

	static void Wait(float seconds)
	{
		float end = Time.time + seconds;
		while (Time.time < end)
			Frames(1);
	}

	static void RunTo(float distance)
	{
		while (LevelViewer.Self.viewerPosition < distance)
			Frames(1);
	}

	/// <summary>A tailer put in its bubble where the runner touches it on the next frame.</summary>
	static T Catch<T>(string prefab) where T : Tailer
	{
		T tailer = CCSys.Spawn<T>(prefab, new Vector3(200f, 96f, 0f));
		Frames(1);
		return tailer;
	}

	/// <summary>A hurdle standing at screen x, scrolling with the level.</summary>
	static Hurdle Hurdle(float x)
	{
		Hurdle hurdle = CCSys.Spawn<Hurdle>("hurdle_01", new Vector3(x, 96f, 0f));
		LevelViewer.Self.MakeManaged(hurdle.gameObject);
		return hurdle;
	}

	static Tailer[] Line()
	{
		return Character.Self.Followers().Skip(1).ToArray();
	}

	static int Count(string log, string text)
	{
		return Regex.Matches(log, Regex.Escape(text)).Count;
	}

	static int Active(string pool)
	{
		return CCSys.FindPool(pool).all.Count(go => go.activeSelf);
	}

	[Fact]
	public void TailersMetInTheLevelJoinTheLineAtTheirSlotsAndRepeatAJumpAtTheirDelay()
	{
		// The level's tailers at 800 and 1000 are touched at about 600 and 800 and fly 0.8 s.
		RunTo(1000f);
		Tailer[] line = Line();
		Assert.Equal(2, line.Length);
		Assert.Contains("tail_ppok", Log.ToString());
		Assert.True(line[0].Added && line[0].IsReturned);
		Assert.Equal(new Vector3(90f, 96f, 2f), line[0].Transform.position);
		Assert.Equal(new Vector3(60f, 96f, 3f), line[1].Transform.position);
		// The partner is angel (23): a returning tailer drops a candy.
		Assert.Equal(2, CCSys.FindPool("item_angelcandy").all.Count(go => go.activeSelf && go.GetComponent<DropItem>().enabled));

		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(9);
		float height = runner.Transform.position.y;
		Assert.Equal(96f, line[0].Transform.position.y);
		// 110 units behind at 320 a second: 21 frames later.
		Frames(21);
		Assert.Equal(height, line[0].Transform.position.y, 0);
		Assert.Equal(90f, line[0].Transform.position.x);

		// An action already passed is left in the list, not read past its end.
		Tailer waiting = CCSys.Spawn<Tailer>("tailer_normal", new Vector3(900f, 300f, 0f));
		waiting.PushAction(CTAction.Get(-1f, 500f));
		Frames(1);
		Assert.True(waiting.Transform.position.y < 400f);
		Assert.DoesNotContain("Exception", Log.ToString());
	}

	[Fact]
	public void AFullLineLeavesACaughtTailerToFloatAway()
	{
		Quiet();
		for (int i = 0; i < 5; i++)
			Catch<Tailer>("tailer_normal");
		Tailer extra = Catch<Tailer>("tailer_normal");
		Assert.Equal(5, Line().Length);
		Assert.False(extra.Added);

		// It flies to the place after the line, then rises 500 in its bubble over 4 s.
		Wait(0.85f);
		Assert.Equal(-60f, extra.Transform.position.x, 0);
		Wait(2f);
		Assert.True(extra.Transform.position.y > 300f);
		Wait(2.1f);
		Assert.Contains(extra.gameObject, CCSys.FindPool("tailer_normal").available);
		Assert.Equal(5, Line().Length);
	}

	[Fact]
	public void DamageDropsTheLineAndADroppedTailerIsCaughtAgainWithoutItsSkill()
	{
		Quiet();
		DoubleCoinTailer tailer = Catch<DoubleCoinTailer>("tailer_doublecoin");
		Catch<Tailer>("tailer_normal");
		Wait(0.75f);
		Assert.Equal(1, Count(Log.ToString(), "tail_double"));

		Hurdle(168f);
		Frames(1);
		Assert.Empty(Line());
		Assert.True(tailer.IsDrop);

		// It bounces, lands, floats with the level and meets the runner again.
		float end = Time.time + 10f;
		while (!tailer.Added && Time.time < end)
			Frames(1);
		Assert.Contains(tailer, Line());
		Wait(2f);
		Assert.Equal(1, Count(Log.ToString(), "tail_double"));
		Assert.Equal(96f, tailer.Transform.position.y);
	}

	[Fact]
	public void FeverHidesTheLineAndShowsItAgainAndTheJetBubbleSendsItOffAndBack()
	{
		Quiet();
		Tailer first = Catch<Tailer>("tailer_normal"), second = Catch<Tailer>("tailer_normal");
		Wait(1f);
		foreach (Tailer f in runner.Followers())
			f.FeverIn();
		Frames(2);
		Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf || runner.mCandymon.gameObject.activeSelf);

		foreach (Tailer f in runner.Followers())
			f.FeverOut();
		Wait(0.5f);
		Assert.True(first.gameObject.activeSelf && second.gameObject.activeSelf);
		Assert.Equal(new Vector3(90f, 96f, 2f), first.Transform.position);
		Assert.Equal(new Vector3(60f, 96f, 3f), second.Transform.position);

		foreach (Tailer f in runner.Followers())
			f.JetBubbleOut();
		Wait(1.1f);
		Assert.Equal(-300f, second.Transform.position.x, 1);
		foreach (Tailer f in runner.Followers())
			f.JetBubbleIn();
		Wait(0.5f);
		Assert.InRange(second.Transform.position.x, -250f, 0f);
		Wait(0.6f);
		Assert.Equal(60f, second.Transform.position.x, 1);
		Assert.Equal(new[] { first, second }, Line());
	}

	[Fact]
	public void FeverReachesTheTailersWaitingOnTheLevel()
	{
		Quiet();
		Tailer waiting = CCSys.Spawn<Tailer>("tailer_normal", new Vector3(600f, 96f, 0f));
		Tailer woodchip = CCSys.Spawn<Tailer>("tailer_woodchip", new Vector3(700f, 96f, 0f));
		LevelViewer.Self.MakeManaged(waiting.gameObject);
		LevelViewer.Self.MakeManaged(woodchip.gameObject);
		runner.mFeverControler.AddGauge(FeverControler.MaxGauge);
		Frames(1);
		Assert.Contains(waiting.gameObject, waiting.pool.available);
		Assert.False(woodchip.gameObject.activeSelf);
		Assert.DoesNotContain(woodchip.gameObject, woodchip.pool.available);

		Wait(8f);
		Assert.False(runner.mFeverControler.IsIng);
		Assert.Contains(woodchip.gameObject, woodchip.pool.available);
	}

	[Fact]
	public void TwoTailersShotIntoABubbleFollowAsOneCountingTwo()
	{
		Quiet();
		Tailer a = Catch<Tailer>("tailer_normal"), b = Catch<Tailer>("tailer_normal"), c = Catch<Tailer>("tailer_normal");
		Wait(1f);
		foreach (Tailer f in runner.Followers())
			f.JellyBallIn();
		Wait(1.1f);
		Assert.InRange(c.Transform.position.x, 185f, 215f);

		runner.ShootJellyBalls();
		foreach (Tailer f in runner.Followers())
			f.JellyBallOut();
		Tailer[] line = Line();
		BubbleTailer bubble = Assert.IsType<BubbleTailer>(line[0]);
		Assert.Equal(new Tailer[] { bubble, c }, line);
		Assert.Equal(2, bubble.Count);
		Assert.Equal(new[] { a, b }, bubble.mTailers);

		// Gathered in 0.5 s, formed for 0.5 s, back to the slot in 1 s; the third goes back in 1 s.
		Wait(0.5f);
		Assert.InRange(c.Transform.position.x, 80f, 180f);
		Wait(1.7f);
		Assert.Equal(new Vector3(90f, 96f, 2f), bubble.Transform.position);
		Assert.Equal(bubble.Transform.position, a.Transform.position);
		Assert.Equal(bubble.Transform.position, b.Transform.position);
		Assert.Equal(60f, c.Transform.position.x, 1);
		// The bubble counts 2 of the 5 places: two more fit, the third floats away.
		Catch<Tailer>("tailer_normal");
		Catch<Tailer>("tailer_normal");
		Assert.False(Catch<Tailer>("tailer_normal").Added);
	}

	[Fact]
	public void TailersFlyToTheGoalAreCountedAndTheAccountKeepsTheMost()
	{
		Quiet();
		int best = Account.Instance.MyInfo.HighSavedTailers;
		Catch<Tailer>("tailer_normal");
		Catch<Tailer>("tailer_normal");
		WoodchipTailer woodchip = Catch<WoodchipTailer>("tailer_woodchip");
		runner.ShootJellyBalls();
		Catch<Tailer>("tailer_normal");
		Wait(3f);

		// 100 units ahead of the runner: reached in 0.31 s; the flight takes 1 s.
		LevelViewer.Self.GoalX = LevelViewer.Self.viewerPosition + 300f;
		Wait(0.4f);
		Assert.Contains("Goal: 4 tailers saved", Log.ToString());
		Assert.Empty(Line());
		Vector3 goal = new Vector3(LevelViewer.Self.GoalX - LevelViewer.Self.viewerPosition, 96f, 1f);
		Assert.True(Vector3.Distance(goal, woodchip.Transform.position) > 50f);

		Wait(1f);
		Assert.True(InGameManager.Self.IsOver);
		Assert.Contains("tailers saved 4 (best 4)", Log.ToString());
		Assert.Equal(System.Math.Max(best, 4), Account.Instance.MyInfo.HighSavedTailers);
		goal = new Vector3(LevelViewer.Self.GoalX - LevelViewer.Self.viewerPosition, 96f, 1f);
		Assert.True(Vector3.Distance(goal, woodchip.Transform.position) < 10f);
		Account.Instance.MyInfo.HighSavedTailers = best;
	}

	[Fact]
	public void BodyguardDashesAheadAndGuardsTheRunnerItsEffectBlinkingAtTheEnd()
	{
		Quiet();
		BodyguardTailer tailer = Catch<BodyguardTailer>("tailer_bodyguard");
		Assert.True(runner.IsInvincible);
		Wait(0.25f);
		Assert.Equal(400f, tailer.Transform.position.x);
		Assert.Contains("tail_wong", Log.ToString());
		GameObject fx = CCSys.FindPool("fx/bodyguard").all[0];
		Assert.Equal(new Vector3(400f, 96f, -1f), fx.transform.position);

		// 5 s of guard; the effect blinks in the last 2.
		Wait(3.05f);
		Spine.Skeleton skeleton = fx.GetComponent<tk2dSpineSkeleton>().skeleton;
		bool hidden = false;
		for (float end = Time.time + 1f; Time.time < end; Frames(1))
			hidden |= skeleton.A == 0f;
		Assert.True(hidden);
		Wait(1f);
		Assert.False(fx.activeSelf);
		Assert.False(runner.IsInvincible);
		Wait(1f);
		Assert.Equal(new Vector3(90f, 96f, 2f), tailer.Transform.position);
	}

	[Fact]
	public void DoubleCoinDropsTwoCoinsEveryHalfSecondForItsTime()
	{
		Quiet();
		DoubleCoinTailer tailer = Catch<DoubleCoinTailer>("tailer_doublecoin");
		Wait(0.25f);
		Assert.Equal(new Vector3(170f, 216f, 0f), tailer.Transform.position);
		Wait(0.5f);
		Assert.Equal(1, Count(Log.ToString(), "tail_double"));
		Assert.Equal(2, Active("item_doublecoin"));

		// 4 s from its arrival, a shot when 0.5 s have passed since the last one.
		Wait(4f);
		Assert.Equal(7, Count(Log.ToString(), "tail_double"));
		Wait(1f);
		Assert.Equal(new Vector3(90f, 96f, 2f), tailer.Transform.position);
	}

	[Fact]
	public void TsunamiSweepsTheHurdlesAheadAndTheTailerReturnsWhenItsSkillHasPlayed()
	{
		Quiet();
		Hurdle near = Hurdle(500f), far = Hurdle(900f);
		TsunamiTailer tailer = Catch<TsunamiTailer>("tailer_tsunami");
		Assert.True(runner.IsInvincible);
		Wait(0.35f);
		Assert.Equal(new Vector3(300f, 200f, 0f), tailer.Transform.position);
		Assert.Contains("tail_horuragi", Log.ToString());
		Assert.Contains("tail_tsunami", Log.ToString());

		Wait(1.2f);
		Assert.True(near.IsHit && far.IsHit);
		Assert.Equal(200, InGameManager.Self.Score);
		Wait(0.5f);
		Assert.False(runner.IsInvincible);
		Wait(0.7f);
		Assert.Equal(new Vector3(90f, 96f, 2f), tailer.Transform.position);
		// The wave ends past 1600, 4 s after it set off.
		Wait(1.4f);
		Assert.Equal(0, Active("fx/tsunami"));
	}

	[Fact]
	public void WoodchipsLaidAheadBreakTheHurdlesTheyMeetAndGoWhenOffScreen()
	{
		Quiet();
		Hurdle hurdle = Hurdle(900f);
		WoodchipTailer tailer = Catch<WoodchipTailer>("tailer_woodchip");
		Assert.Equal(11, Active("fx/tail_creeper-woodchip"));
		Wait(0.55f);
		Assert.Equal(new Vector3(280f, 240f, 1f), tailer.Transform.position);

		// The sixth chip shows 1.5 s on, on the hurdle.
		Wait(1f);
		Assert.False(hurdle.gameObject.activeSelf);
		Assert.Contains("hurdle_pang", Log.ToString());
		Assert.Equal(100, InGameManager.Self.Score);

		// 4 s after it arrived it returns; the last chip leaves the screen about 6 s on.
		Wait(3.9f);
		Assert.Equal(new Vector3(90f, 96f, 2f), tailer.Transform.position);
		Wait(0.8f);
		Assert.Equal(0, Active("fx/tail_creeper-woodchip"));
	}
}
