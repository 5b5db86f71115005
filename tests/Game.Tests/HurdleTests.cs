/*
 * Checks hurdles against the runner and the level: a hit costing candy time and giving
 * invincibility, each type's entry and sounds, the flight of a knocked-away hurdle, death, the
 * clear monster and coin shapes. The constructor boots GameSystem and InGameManager for a frame
 * and keeps the runner; Spawn places a prefab from its pool at ground height 96, and RunTo steps
 * frames until the level has scrolled a given distance. Sounds are checked by name in the captured
 * log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HurdleTests : GameTest
{
	readonly Character runner;

	public HurdleTests()
	{
		new GameObject("GameSystem").AddComponent<GameSystem>();
		new GameObject("InGameManager").AddComponent<InGameManager>();
		Frames(1);
		runner = Character.Self;
	}

	/// <summary>A hurdle of 2 cells is centred 32 right of x.</summary>
	static Hurdle Spawn(string name, float x)
	{
		return CCSys.Spawn(name, new Vector3(x, 96f, 0f)).GetComponent<Hurdle>();
	}

	void RunTo(float distance)
	{
		while (LevelViewer.Self.viewerPosition < distance)
			Frames(1);
	}

	[Fact]
	public void RunnerMeetsTheLevelsFirstHurdleAndJumpsTheNext()
	{
		// hurdle_01 at 1400 meets the runner at about 1200; no candy tick falls between.
		RunTo(1150f);
		float candy = runner.Status.CandyTime;
		// The loop keeps the candy value from the frame before the hit, so the check below sees
		// only the hit's cost of 10.
		while (!runner.IsInvincible && LevelViewer.Self.viewerPosition < 1250f)
		{
			candy = runner.Status.CandyTime;
			Frames(1);
		}
		Assert.Equal(candy - 10f, runner.Status.CandyTime);
		Frames(1);
		Assert.True(Time.timeScale < 1f);
		Assert.True(runner.IsInvincible);
		Assert.True(runner.IsPlaying(CharacterModel.TYPE.RUN_DAMAGE));

		// hurdle_02 at 2000 meets it at about 1830: a jump just before clears it; one tick falls.
		RunTo(1690f);
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		candy = runner.Status.CandyTime;
		RunTo(2000f);
		// Only the single candy tick, 4, is lost: the jump cleared the hurdle.
		Assert.Equal(candy - 4f, runner.Status.CandyTime);
		Assert.False(runner.IsInvincible);
	}

	[Fact]
	public void EachTypeEntersAsHurdleSays()
	{
		// At x 840 UP and DOWN arrive in (840 - 200) / 320 - 1.4 = 0.6 s.
		Hurdle up = Spawn("hurdle_02", 808f), down = Spawn("hurdle_11", 808f), wire = Spawn("hurdle_05", 808f);
		Hurdle boss = Spawn("bosshurdle_01", 800f), moving = Spawn("movinghurdle_01", 400f);
		// Spawning at 808 puts the centre at 840, 32 to the right; UP starts 480 below the ground
		// and DOWN 480 above it.
		Assert.Equal(96f - 480f, up.Transform.position.y);
		Assert.Equal(96f + 480f, down.Transform.position.y);
		Assert.Equal(Hurdle.TYPE.GROWUP, boss.mType);
		Assert.False(boss.renderer.enabled);
		Assert.True(CCSys.FindPool("fx/bosshurdlemarker_01").all[0].activeSelf);

		Frames(18);
		// Halfway through its 0.6 s (36 frames) UP is halfway up; the moving hurdle goes 320 per
		// second, so 432 − 96 = 336.
		Assert.Equal(96f - 240f, up.Transform.position.y, 0);
		Assert.Equal(432f - 320f * 18 / 60, moving.Transform.position.x, 1);
		Assert.Contains("hurdle_dada", Log.ToString());
		Assert.DoesNotContain("hurdle_up01", Log.ToString());
		Frames(12);
		Assert.Contains("hurdle_up01", Log.ToString());
		Assert.DoesNotContain("hurdle_down04", Log.ToString());
		Frames(8);
		Assert.Equal(96f, up.Transform.position.y);
		Assert.Equal(96f, down.Transform.position.y);
		Assert.Contains("hurdle_down04", Log.ToString());

		// Brought in to x 700, the boss is shown; the moving hurdle set at -95 goes back to its
		// pool after one frame.
		boss.Transform.position = new Vector3(700f, 96f, 5f);
		moving.Transform.position = new Vector3(-95f, 96f, 5f);
		Frames(1);
		Assert.True(boss.renderer.enabled);
		Assert.Contains("boss_bokbok", Log.ToString());
		Assert.Contains(moving.gameObject, CCSys.FindPool("movinghurdle_01").available);
	}

	[Fact]
	public void HitHurdleFliesOffScoringAndIsBackInItsPoolAfterASecond()
	{
		Hurdle hurdle = Spawn("hurdle_01", 468f);
		Vector3 start = hurdle.Transform.position;
		hurdle.Hit();
		Assert.Contains("hurdle_pang", Log.ToString());
		Assert.Contains("hurdle_shok", Log.ToString());
		Assert.Equal(100, InGameManager.Self.Score);
		// A hit hurdle no longer collides: Hit at its centre finds nothing.
		Assert.Null(HurdleManager.Self.Hit(hurdle.Center, Vector3.one));

		// Half way in time, eased out past the path's middle point, spun 720 * 0.71 degrees.
		Frames(30);
		Assert.True(hurdle.Transform.position.x < start.x - 150f && hurdle.Transform.position.y > start.y + 300f);
		// 720 × 0.71 is about 511 degrees, which eulerAngles reports as about 151.
		Assert.InRange(hurdle.Transform.rotation.eulerAngles.z, 140f, 160f);
		Frames(31);
		Assert.Equal(start + new Vector3(-500f, 500f, 0f), hurdle.Transform.position);
		Assert.Contains(hurdle.gameObject, CCSys.FindPool("hurdle_01").available);
	}

	[Fact]
	public void HurdleDeathScrollsAwayStopsLevelAndBackgroundAndEndsTheRun()
	{
		runner.Status.CandyTime = 5f;
		// With only 5 of candy time left, this hurdle at the runner leaves it dead after one
		// frame.
		Spawn("hurdle_01", 168f);
		Frames(1);
		Assert.Equal(Character.CONTROL.DEAD, runner.Control);
		Assert.Contains("hurdle_die", Log.ToString());

		Frames(30);
		Assert.InRange(runner.Transform.position.x, 0f, 100f);
		Assert.Equal(runner.Transform.position.x - 80f, runner.mCandymon.Transform.position.x);
		Assert.Equal(320f, LevelViewer.Self.Speed);

		// 130 frames in, the level and background have stopped; the run ends only 60 frames later.
		Frames(100);
		Assert.True(runner.Transform.position.x < -100f);
		Assert.Equal(0f, LevelViewer.Self.Speed);
		Assert.Equal(0f, CCBackgroundSet.speed);
		Assert.False(InGameManager.Self.IsOver);
		Frames(60);
		Assert.True(InGameManager.Self.IsOver);
	}

	[Fact]
	public void ClearMonsterKnocksAwayEveryHurdleOnScreenScoringScoreMulTimes()
	{
		Hurdle a = Spawn("hurdle_01", 368f), b = Spawn("hurdle_29", 652f), off = Spawn("hurdle_01", 1168f);
		runner.ClearMonster(2);
		// ScoreMul 2 times the two on-screen hurdles' points, 100 and 300; the one at 1168 is
		// untouched and still hittable.
		Assert.Equal(2 * (100 + 300), InGameManager.Self.Score);
		Assert.True(a.IsHit && b.IsHit);
		Assert.False(off.IsHit);
		Assert.Same(off, HurdleManager.Self.Hit(off.Center, Vector3.one));
	}

	[Fact]
	public void ChangeToCoinShapeLaysTheShapesCoinsAndAHurdleWithNoShapeStays()
	{
		Hurdle hurdle = Spawn("hurdle_01", 368f);
		float x = hurdle.Transform.position.x;
		hurdle.ChangeToCoinShape();
		Assert.False(hurdle.gameObject.activeSelf);
		var coins = CCSys.FindPool("item_coin").all.Where(go => go.activeSelf).Select(go => new Vector2(go.transform.position.x, go.transform.position.y));
		// hurdle_01's shape lays a 2 × 2 block of coins 32 apart, starting at (416, 96).
		Assert.Equal(new[] { new Vector2(416f, 96f), new Vector2(448f, 96f), new Vector2(416f, 128f), new Vector2(448f, 128f) }, coins.OrderBy(p => p.y).ThenBy(p => p.x));
		// Each cell plays its appear clip once; the boom scrolls with the level and goes back to its pool.
		tk2dSpriteAnimator cell = CCSys.FindPool("item_coin").all.First(go => go.activeSelf).GetComponent<tk2dSpriteAnimator>();
		Assert.True(cell.Playing && cell.CurrentClip.name == "appear");
		GameObject boom = CCSys.FindPool("fx/fx_hurdle_boom_2_2").all.Single();
		Frames(31);
		Assert.False(cell.Playing);
		// The boom scrolls at the level's 320 per second: 160 in 30 frames.
		Assert.Equal(x - 320f * 30 / 60, boom.transform.position.x, 2);
		Frames(31);
		Assert.Contains(boom, CCSys.FindPool("fx/fx_hurdle_boom_2_2").available);

		// hurdle_20 names no candy shape.
		Hurdle plain = Spawn("hurdle_20", 600f);
		plain.ChangeToCandyShape();
		Assert.True(plain.gameObject.activeSelf);
		Assert.Same(plain, HurdleManager.Self.Hit(plain.Center, Vector3.one));
	}
}
