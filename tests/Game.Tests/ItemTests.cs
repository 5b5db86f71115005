/*
 * Checks pickups and power-ups on the runner: points, coins, fever and candy from collected items,
 * a dropped coin bouncing to rest, magnet, shield, super shield, rush, jet bubble, fever and
 * water. The constructor boots GameSystem and InGameManager for a frame and keeps the runner.
 * Items spawned at x 184 overlap the runner and are taken on the next frame; hurdles go in at
 * ground height 96. Time.timeScale checks show how the power-ups speed play.
 */
using UnityEngine;
using Xunit;

public class ItemTests : GameTest
{
	readonly Character runner;

	public ItemTests()
	{
		new GameObject("GameSystem").AddComponent<GameSystem>();
		new GameObject("InGameManager").AddComponent<InGameManager>();
		Frames(1);
		runner = Character.Self;
	}

	/// <summary>An item of one cell is centred 16 right of x.</summary>
	static GameObject Spawn(string name, float x, float y = 120f)
	{
		return CCSys.Spawn(name, new Vector3(x, y, 0f));
	}

	static Hurdle SpawnHurdle(float x)
	{
		return CCSys.Spawn("hurdle_01", new Vector3(x, 96f, 0f)).GetComponent<Hurdle>();
	}

	[Fact]
	public void CollectedItemsAddTheirRowsPointsCoinsFeverAndCandy()
	{
		float candy = runner.Status.CandyTime;
		GameObject bigCandy = Spawn("item_bigcandy", 184f);
		Spawn("item_fevercandy", 184f);
		Spawn("item_bigcoin", 184f);
		// The tailers' drops: Double Coin and Angel Candy.
		Spawn(SysTable.Get<SysTable.ITEM>(25).PrefabName, 184f);
		Spawn(SysTable.Get<SysTable.ITEM>(60).PrefabName, 184f);
		Frames(1);

		// All five items are collected in the same frame, so score, coins, gauge and candy are
		// sums over their rows.
		Assert.Equal(50 + 50 + 100 + 10 + 30, InGameManager.Self.Score);
		Assert.Equal(10 + 2, InGameManager.Self.Coin);
		Assert.Equal(10, runner.mFeverControler.Gauge);
		Assert.Equal(candy + 20f + 3f, runner.Status.CandyTime);
		Assert.False(bigCandy.activeSelf);
	}

	[Fact]
	public void ScatteredDropBouncesSettlesAndIsHandedToTheLevel()
	{
		GameObject coin = Spawn("item_coin", 300f, 200f);
		DropItem drop = coin.GetComponent<DropItem>();
		drop.mDirection = 1f;
		drop.Drop();
		int bounces = 0;
		// The 600-frame cap ends the loop if the drop never settles; a bounce is counted on each
		// frame the still-active drop is at ground height 96.
		for (int i = 0; i < 600 && drop.enabled; i++)
		{
			Frames(1);
			if (drop.enabled && coin.transform.position.y == 96f)
				bounces++;
		}

		Assert.False(drop.enabled);
		Assert.True(bounces >= 1);
		Assert.Equal(96f, coin.transform.position.y);
		float x = coin.transform.position.x;
		Frames(1);
		Assert.Equal(x - LevelViewer.Self.lastMoveStep, coin.transform.position.x, 3);
	}

	[Fact]
	public void MagnetPullsItemsInItsReachWhileItLasts()
	{
		Spawn("item_magnet", 184f);
		Frames(1);
		Assert.Equal(2 * MagnetControler.ReachPerStep, runner.mMagnetControler.Reach);
		GameObject near = Spawn("item_coin", 400f, 240f), far = Spawn("item_coin", 700f, 240f);
		Frames(20);
		Assert.False(near.activeSelf);
		Assert.Equal(1, InGameManager.Self.Coin);
		// The coin at 700 is beyond reach and stays uncollected, so only one coin counts.
		Assert.Equal(new Vector3(716f, 240f), new Vector3(far.transform.position.x, far.transform.position.y));

		Frames(60 * 6);
		// The magnet is gone after six seconds; SetDefaultStep(1) brings back a one-step reach.
		Assert.Equal(0f, runner.mMagnetControler.Reach);
		runner.mMagnetControler.SetDefaultStep(1);
		Assert.Equal(MagnetControler.ReachPerStep, runner.mMagnetControler.Reach);
	}

	[Fact]
	public void ShieldTakesOneHurdleWithoutDamageAndBreaks()
	{
		Spawn("item_shield", 184f);
		Frames(1);
		Assert.True(runner.mShieldControler.IsIng);
		Assert.Contains("i_guard_st", Log.ToString());

		float candy = runner.Status.CandyTime;
		SpawnHurdle(168f);
		Frames(1);
		// The shield takes the hit: no candy is lost, it breaks and leaves the runner invincible.
		Assert.Equal(candy, runner.Status.CandyTime);
		Assert.False(runner.mShieldControler.IsIng);
		Assert.Contains("i_guard_end", Log.ToString());
		Assert.True(runner.IsInvincible);

		// Once its 1.5 s of invincibility are over, the hurdle still there hurts.
		Frames(92);
		Assert.True(runner.IsPlaying(CharacterModel.TYPE.RUN_DAMAGE));
	}

	[Fact]
	public void SuperShieldClearsTheHurdlesOnScreenWhenItEnds()
	{
		Spawn("item_supershield", 184f);
		Frames(1);
		Hurdle a = SpawnHurdle(500f), b = SpawnHurdle(800f), off = SpawnHurdle(1200f);
		// 295 frames is just short of the 5 s super shield; 10 more end it, knocking away the
		// hurdles at 500 and 800 but not the one at 1200.
		Frames(60 * 5 - 5);
		Assert.False(a.IsHit);
		Assert.True(runner.IsInvincible);

		Frames(10);
		Assert.True(a.IsHit && b.IsHit);
		Assert.False(off.IsHit);
		Assert.Contains("i_guard_end", Log.ToString());
	}

	[Fact]
	public void RushDoublesTheSpeedAndKnocksHurdlesAwayAndAJetBubbleFliesAtFive()
	{
		Spawn("item_rush", 184f);
		Frames(2);
		// Two frames in, rush has doubled timeScale, and a hurdle it meets is knocked away.
		Assert.Equal(2f, Time.timeScale);
		Hurdle ahead = SpawnHurdle(400f);
		Frames(1);
		Assert.True(ahead.IsHit);

		// 3 s of game time at twice the speed.
		Frames(91);
		Assert.Equal(1f, Time.timeScale);
		Hurdle later = SpawnHurdle(400f);
		Frames(1);
		Assert.False(later.IsHit);

		Spawn("item_jetbubble", 184f);
		Frames(2);
		Assert.Equal(5f, Time.timeScale);
		Assert.Equal(Character.CONTROL.JET, runner.Control);
		Frames(30);
		// The jet lifts the runner to 240 within 30 frames and knocks away the hurdle left from
		// before; 10 frames later it drops to JUMP at timeScale 1.
		Assert.Equal(240f, runner.Transform.position.y);
		Assert.True(later.IsHit);
		Assert.True(runner.mCandymon.Transform.position.x < 0f);
		Frames(10);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(Character.CONTROL.JUMP, runner.Control);
	}

	[Fact]
	public void FullGaugeStartsTheFeverAndItEnds()
	{
		runner.Status.AddFeverSpeed = 0.5f;
		for (int i = 0; i < 3; i++)
			Spawn("item_fevercandy", 184f);
		Frames(2);
		Assert.True(runner.mFeverControler.IsIng && runner.mFeverControler.IsFeverScene);
		Assert.Equal(Character.CONTROL.FEVER, runner.Control);
		Assert.False(runner.mCandymon.gameObject.activeSelf);
		Frames(1);
		Assert.Equal(4.5f, Time.timeScale);

		// The scene comes in over 1 s of game time, then the runner flies for 5 s x 1.1 (AVILITY 2).
		Frames(14);
		Assert.Equal(Character.CONTROL.WING, runner.Control);
		Assert.False(runner.mFeverControler.IsFeverScene);
		Assert.True(CCBackgroundSet.Self.feverBackground.activeSelf);
		// At the 4.5 timeScale checked above, 1 s of game time is about 13.3 frames and 5.5 s
		// about 73.3, close to the 14 and 74 frames stepped.
		Frames(74);
		Assert.Equal(Character.CONTROL.FEVER, runner.Control);
		Assert.True(runner.mFeverControler.IsFeverScene);

		Frames(61);
		// 61 more frames end the fever: the partner is back, the fever backdrop hidden, timeScale
		// 1 and the gauge empty.
		Assert.False(runner.mFeverControler.IsIng);
		Assert.True(runner.mCandymon.gameObject.activeSelf);
		Assert.False(CCBackgroundSet.Self.feverBackground.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, runner.mFeverControler.Gauge);
	}

	[Fact]
	public void EnteringWaterSwimsAndAPressDivesAndARelease()
	{
		float x = LevelViewer.Self.viewerPosition + 200f;
		// The water starts 220 ahead of the viewer and runs 1380 long.
		GroundManager.Self.AddWater(x + 20f, x + 1400f);
		Frames(10);
		Assert.Equal(Character.CONTROL.SWIM, runner.Control);
		Assert.Equal(runner.InWaterInLayer, runner.HitLayer);
		Assert.True(runner.Transform.position.y < 96f);
		Frames(60);
		// Swimming with no button held, the runner floats at 380.
		Assert.Equal(380f, runner.Transform.position.y);

		Input.SetMouseButton(0, true);
		Frames(60);
		Assert.Equal(Character.CONTROL.DIVE, runner.Control);
		Assert.InRange(runner.Transform.position.y, 64f, 100f);
		Input.SetMouseButton(0, false);
		Frames(30);
		// Released, it rises back toward 380 and is swimming there again 70 frames later.
		Assert.InRange(runner.Transform.position.y, 200f, 380f);
		Frames(40);
		Assert.Equal(Character.CONTROL.SWIM, runner.Control);
		Assert.Equal(380f, runner.Transform.position.y);

		// Out of the water it falls back to running on the ground.
		Frames(150);
		Assert.Equal(Character.CONTROL.RUN, runner.Control);
		Assert.Equal(96f, runner.Transform.position.y);
	}
}
