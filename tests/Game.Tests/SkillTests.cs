/*
 * Starts a run of a chosen character and drives its skill with time, taps and placed hurdles. Run
 * holds the level still and gives ample candy, so only what a test spawns reaches the runner.
 * Results are read from the runner's state, the log, the score and the pools' active objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SkillTests : GameTest
{
	Character runner;

	/// <summary>
	/// A run of the character as the lobby selects it, the level held still (no hurdles or gaps
	/// come) and candy to spare.
	/// </summary>
	void Run(int character)
	{
		// The account's selection is put back after the run is built in the first frame, so only
		// this run uses the character.
		int selected = Account.Instance.SelectCharacter;
		Account.Instance.SelectCharacter = character;
		new GameObject("GameSystem").AddComponent<GameSystem>();
		new GameObject("InGameManager").AddComponent<InGameManager>();
		Frames(1);
		Account.Instance.SelectCharacter = selected;
		runner = Character.Self;
		LevelViewer.Self.Speed = 0f;
		runner.Status.CandyTime = 1000f;
	}

	static Hurdle SpawnHurdle(float x, float y = 96f)
	{
		return CCSys.Spawn("hurdle_01", new Vector3(x, y, 0f)).GetComponent<Hurdle>();
	}

	/// <summary>
	/// An empty list when the pool was never made.
	/// </summary>
	static List<GameObject> Actives(string pool)
	{
		List<GameObject> actives = new List<GameObject>();
		if (CCSys.pools.ContainsKey(pool))
			CCSys.pools[pool].ForEach(actives.Add, true);
		return actives;
	}

	static void Press(bool down)
	{
		Input.SetMouseButton(0, down);
		Frames(1);
	}

	/// <summary>
	/// Unlike an assert, this stops quietly at the deadline; callers check the state afterwards.
	/// Passing () =&gt; false just waits the seconds.
	/// </summary>
	void FramesUntil(System.Func<bool> done, float seconds)
	{
		float end = Time.time + seconds;
		while (!done() && Time.time < end)
			Frames(1);
	}

	[Fact]
	public void ValkyrieFliesAfterHerCooldownBreakingHurdlesAndLandsClearingTheScreen()
	{
		Run(2);
		float radius = runner.Collider.radius;
		// The tap comes just before the 30 s cooldown ends.
		FramesUntil(() => false, 29.7f);
		Press(true);
		Press(false);
		FramesUntil(() => runner.Control == Character.CONTROL.SKILL, 1f);
		// Level 1: a cooldown of 30 s, a flight of 5 s; the skill takes her out of her jump.
		Assert.InRange(Time.time, 30f, 30.05f);
		Assert.True(runner.IsPlay("SKILL"));
		// Her hit circle grows while the skill lasts and is back to its size at the end.
		Assert.True(runner.Collider.radius > radius);

		Frames(90);
		Assert.Equal(Character.CONTROL.SKILL, runner.Control);
		Assert.True(runner.IsPlay("SKILL-MOVEMENT"));
		Assert.Equal(96f, runner.Transform.position.y);
		// Holding the press lifts her to y 480 within a second; letting go brings her back to 96.
		Press(true);
		Frames(60);
		Assert.Equal(480f, runner.Transform.position.y);

		float candy = runner.Status.CandyTime;
		// A hurdle at her height breaks with the pang sound and costs no candy.
		Hurdle met = SpawnHurdle(200f, 400f);
		Frames(1);
		Assert.Contains("hurdle_pang", Log.ToString());
		Assert.Equal(candy, runner.Status.CandyTime);
		Press(false);
		Frames(60);
		Assert.Equal(96f, runner.Transform.position.y);

		Hurdle ahead = SpawnHurdle(800f);
		FramesUntil(() => runner.Control != Character.CONTROL.SKILL, 3f);
		Assert.Equal(Character.CONTROL.JUMP, runner.Control);
		// The 5 s flight ends about 35.5 s, and she lands in a jump.
		Assert.InRange(Time.time, 35.5f, 35.6f);
		// A hit test at (480, 320) with that extent finds no hurdle.
		Assert.Null(HurdleManager.Self.Hit(new Vector3(480f, 320f, 0f), new Vector3(480f, 320f, 0f)));
		Assert.True(runner.IsInvincible);
		Assert.Equal(radius, runner.Collider.radius);
		// Invincibility after landing lasts about 2 s, and both hurdles are gone.
		Frames(121);
		Assert.False(runner.IsInvincible);
		Assert.False(met.gameObject.activeSelf || ahead.gameObject.activeSelf);
	}

	[Fact]
	public void ValkyrieComesBackOnceWithAFifthOfHerCandy()
	{
		Run(2);
		// The first death revives her with 24 candy, 0.2 of 120; the second ends the run.
		for (int life = 0; life < 2; life++)
		{
			runner.Status.CandyTime = 0.5f;
			FramesUntil(() => runner.Control == Character.CONTROL.DEAD, 2f);
			FramesUntil(() => runner.Control != Character.CONTROL.DEAD || InGameManager.Self.IsOver, 6f);
			// Revived once at level 1, with (3 + 17)% of her 120.
			Assert.Equal(life == 1, InGameManager.Self.IsOver);
			if (life == 0)
				Assert.Equal(24f, runner.Status.CandyTime, 3);
		}
	}

	[Fact]
	public void WalnutsShotEventFiresASpreadOfBulletsThatTurnHurdlesIntoCoins()
	{
		Run(3);
		FramesUntil(() => runner.IsPlay("RUN-SKILL"), 25f);
		// Level 2: a cooldown of 24 s and floor(10 + 0.5 * 2) = 11 bullets.
		Assert.InRange(Time.time, 24f, 24.05f);
		Hurdle hurdle = SpawnHurdle(500f);
		FramesUntil(() => Log.ToString().Contains("walnut_shot"), 1f);
		// The bullets' jump powers run from 0.5 to 10.5 in steps of 1, one per bullet, so 11
		// bullets spread out.
		List<float> powers = Actives("skill_item_bullet").ConvertAll(b => b.GetComponent<DropItem>().mJumpPowor);
		powers.Sort();
		Assert.Equal(new float[] { 0.5f, 1.5f, 2.5f, 3.5f, 4.5f, 5.5f, 6.5f, 7.5f, 8.5f, 9.5f, 10.5f }, powers);

		Frames(60);
		Assert.False(hurdle.gameObject.activeSelf);
		Assert.NotEmpty(Actives("item_coin"));
	}

	[Fact]
	public void WaterboyInWaterHasTheMagnetAndHalfTheDrain()
	{
		Run(4);
		ParticleSystem fx = runner.Transform.Find("FX_Simon_Willy(Clone)").GetComponent<ParticleSystem>();
		float candy = runner.Status.CandyTime;
		Frames(60);
		// On land 60 frames drain 4 candy; the magnet reach is 0 and the effect is stopped.
		Assert.Equal(candy - 4f, runner.Status.CandyTime);
		Assert.Equal(0f, runner.mMagnetControler.Reach);
		Assert.False(fx.isPlaying);

		GroundManager.Self.AddWater(0f, 2000f);
		Frames(60);
		// In water the next 60 frames drain only 2, half as much, with the magnet on and the
		// effect playing.
		Assert.Equal(candy - 6f, runner.Status.CandyTime);
		Assert.Equal(MagnetControler.ReachPerStep, runner.mMagnetControler.Reach);
		Assert.True(fx.isPlaying);
	}

	[Fact]
	public void CharacterWithoutAClassRunsWithThePlainHooks()
	{
		Run(1);
		// Character 1 has no class of its own, so it runs with the base CharacterImm.
		Assert.Equal(typeof(CharacterImm), runner.mImm.GetType());
		Press(true);
		Press(false);
		Assert.Equal(Character.CONTROL.JUMP, runner.Control);

		Frames(90);
		SpawnHurdle(200f);
		float candy = runner.Status.CandyTime;
		Frames(1);
		// A hurdle hit costs 10 candy and makes the runner invincible.
		Assert.Equal(candy - 10f, runner.Status.CandyTime);
		Assert.True(runner.IsInvincible);
	}

	[Fact]
	public void SkillNoteFliesInBurstingAHurdleAndIsThenCollected()
	{
		Run(1);
		// At full speed hurdles and skill notes come. The long invincibility keeps the runner
		// alive while they do.
		LevelViewer.Self.Speed = LevelViewer.FullSpeed;
		runner.SetInvincible(1000f, Color.white);
		FramesUntil(() => Actives("skill_note").Count > 0, 8f);
		SkillNote note = Actives("skill_note")[0].GetComponent<SkillNote>();
		Hurdle hurdle = Actives("hurdle_02")[0].GetComponent<Hurdle>();
		// Hitting the note does not collect it; it stays active and flies on.
		note.Hit();
		Assert.True(note.gameObject.activeSelf);
		int score = InGameManager.Self.Score;
		for (int i = 0; i < 60 && hurdle.gameObject.activeSelf; i++)
		{
			// The score is read before each frame, so after the loop the rise from the frame that
			// broke the hurdle can be checked.
			score = InGameManager.Self.Score;
			Frames(1);
		}
		Assert.False(hurdle.gameObject.activeSelf);
		Assert.Equal(score + hurdle.mData.PointBroken, InGameManager.Self.Score);
		Assert.Contains("hurdle_pang", Log.ToString());

		FramesUntil(() => !note.gameObject.activeSelf, 2f);
		Assert.False(note.gameObject.activeSelf);
		// The note is collected at the runner: its last position is inside the runner's hit box.
		Assert.True(runner.Hit(note.transform.position, Vector3.one * 16f));
	}
}
