using System;
using UnityEngine;
using Xunit;

public class PartnerTests : GameTest, IDisposable
{
	readonly AHCandymonInfo selected = Account.Instance.SelectPartner;
	Character runner;
	Candymon partner;

	void IDisposable.Dispose()
	{
		Account.Instance.SelectPartner = selected;
		Dispose();
	}

	/// <summary>A run with the partner, as the host starts it; it lasts, with candy enough and no gaps.</summary>
	void Run(int sid)
	{
		Account.Instance.SelectPartner = new AHCandymonInfo(sid, 1);
		new GameObject("GameSystem").AddComponent<GameSystem>();
		new GameObject("InGameManager").AddComponent<InGameManager>();
		Frames(1);
		runner = Character.Self;
		partner = runner.mCandymon;
		runner.Status.CandyTime = 10000f;
		GroundManager.Self.AddGround(-400f, 100000f);
	}

	/// <summary>Steps frames until done, within the game seconds given. The runner's box is kept far
	/// above, so it meets no hurdle and collects no item that starts a mode.</summary>
	void Until(Func<bool> done, float seconds)
	{
		float end = Time.time + seconds;
		while (!done())
		{
			Assert.True(Time.time < end);
			runner.Collider.center = new Vector3(0f, 5000f, 0f);
			Frames(1);
		}
	}

	/// <summary>The flight out starts at the timer's game time; the skill starts on arrival, with its sound.</summary>
	void SkillAt(float time, Vector3 spot)
	{
		Until(() => partner.Transform.position.x > 120f, time + 1f);
		Assert.InRange(Time.time, time - 0.05f, time + 0.1f);
		Until(() => Log.ToString().Contains("p_pororong"), 3f);
		Assert.Equal(spot, partner.Transform.position);
		Assert.Equal("Skill", Clip);
	}

	string Clip
	{
		get { return partner.Model.GetComponent<tk2dSpineAnimation>().animationName; }
	}

	GameObject Part(string name)
	{
		return partner.transform.Find(name).gameObject;
	}

	static GameObject Spawn(string name, float x, float y = 96f)
	{
		GameObject go = CCSys.Spawn(name, new Vector3(x, y, 0f));
		LevelViewer.Self.MakeManaged(go);
		return go;
	}

	static int Out(string prefab)
	{
		CCPool pool;
		return CCSys.pools.TryGetValue(prefab, out pool) ? pool.numActives : 0;
	}

	/// <summary>The items of the row being dropped.</summary>
	static int Dropping(int id)
	{
		return Item.Spawned.FindAll(item => item != null && item.ID == id && item.GetComponent<DropItem>().enabled).Count;
	}

	/// <summary>Back in its slot behind the runner, running.</summary>
	void Back(float seconds)
	{
		Until(() => Clip == "RUN", seconds);
		Assert.Equal(120f, partner.Transform.position.x);
	}

	[Fact]
	public void AngelTurnsTheHurdlesAheadIntoCandyForItsDistanceThenFliesBack()
	{
		Run(23);
		SkillAt(30f, new Vector3(210f, 320f, 1f));
		Assert.True(partner.GetComponentInChildren<ParticleSystem>().isPlaying);

		Until(() => Part("HurdleUpgrader").activeSelf, 1f);
		float start = LevelViewer.Self.viewerPosition;
		int candies = Out("item_candy");
		GameObject hurdle = Spawn("hurdle_01", 700f);
		Until(() => !hurdle.activeSelf, 1f);
		Assert.Equal(candies + 4, Out("item_candy"));

		// SkillValue 20 at level 1: 640 units of the level.
		Until(() => Clip == "In position", 3f);
		Assert.InRange(LevelViewer.Self.viewerPosition - start, 640f, 660f);
		Back(1.1f);
	}

	[Fact]
	public void EleyTurnsTheHurdlesAheadIntoCoinsForItsSeconds()
	{
		Run(25);
		SkillAt(30f, new Vector3(210f, 320f, 1f));
		float arrived = Time.time;

		// The upgrader comes 0.8 s after the effect and stays while the effect's particles live.
		Until(() => Part("HurdleUpgrader").activeSelf, 0.85f);
		Assert.InRange(Time.time - arrived, 0.8f, 0.85f);
		int coins = Out("item_coin");
		GameObject hurdle = Spawn("hurdle_02", 450f);
		Frames(1);
		Assert.False(hurdle.activeSelf);
		Assert.Equal(coins + 4, Out("item_coin"));

		// SkillValue 5 s at level 1.
		Until(() => Clip == "In position", 5f);
		Assert.InRange(Time.time - arrived, 5f, 5.05f);
		Assert.True(Part("HurdleUpgrader").activeSelf);
		Back(1.1f);
		Until(() => !Part("HurdleUpgrader").activeSelf, 0.1f);
	}

	[Fact]
	public void ButterflyRaisesThePointsOfTheItemsItPassesForItsSeconds()
	{
		Run(24);
		SkillAt(20f, new Vector3(210f, 380f, 1f));
		Assert.True(Part("PointUpgrader").activeSelf);

		Item raised = Spawn("item_coin", 450f, 200f).GetComponent<Item>(), ahead = Spawn("item_coin", 1100f, 200f).GetComponent<Item>();
		Frames(1);
		Assert.True(raised.PointUp);
		Assert.False(ahead.PointUp);
		int score = InGameManager.Self.Score;
		raised.Hit();
		Assert.Equal(score + 20, InGameManager.Self.Score);

		Until(() => Clip == "In position", 5f);
		Back(1.1f);
		Until(() => !Part("PointUpgrader").activeSelf, 0.1f);
		// An item met after the skill gives its own points.
		Item after = Spawn("item_coin", 450f, 200f).GetComponent<Item>();
		Frames(1);
		score = InGameManager.Self.Score;
		after.Hit();
		Assert.Equal(score + 10, InGameManager.Self.Score);
	}

	[Fact]
	public void EtPullsTheHurdlesInItsBoxIntoItsUfo()
	{
		Run(26);
		SkillAt(25f, new Vector3(550f, 320f, 1f));
		Assert.True(Part("UFOBox").activeSelf);
		Renderer[] beams = partner.GetComponentInChildren<ParticleSystem>().GetComponentsInChildren<Renderer>();
		Assert.True(beams.Length == 2 && beams[0].enabled);

		Hurdle hurdle = Spawn("hurdle_01", 480f).GetComponent<Hurdle>();
		Frames(1);
		Assert.Null(HurdleManager.Self.Hit(hurdle.Center, Vector3.one));
		// Up from y 96 to the UFO at 320: half a second for 224 units, its first 30% at half speed.
		Until(() => !hurdle.gameObject.activeSelf, 0.7f);

		Until(() => Clip == "In position", 5f);
		Assert.False(Part("UFOBox").activeSelf);
		Back(2.1f);
	}

	[Fact]
	public void ItemMakerDropsTheItemsOfItsSkillOnItsTimerWhichAnObstructorHolds()
	{
		Run(27);
		Obstructor obstructor = new GameObject("Obstructor").AddComponent<Obstructor>();
		Until(() => Time.time >= 2f, 2f);
		UnityEngine.Object.Destroy(obstructor.gameObject);

		// SkillValue 12 s at level 1, and the 2 s held.
		Until(() => Clip == "upward", 13f);
		float began = Time.time;
		Assert.InRange(began, 13.9f, 14.1f);
		Assert.NotNull(partner.transform.Find("partner_box2_fx_power_02"));
		Until(() => Log.ToString().Contains("p_pororong"), 2.4f);
		Assert.InRange(Time.time - began, 2.27f, 2.3f);
		Assert.Equal(new Vector3(300f, 280f, 1f), partner.Transform.position);
		Assert.Equal(1, Dropping(5));
		Assert.Equal(1, Out("fx/partner_box2_fx_firing"));

		// On the flight back the partner keeps its distance behind the runner.
		Frames(10);
		Assert.Equal(runner.Distance - 80f, partner.Distance);
		Until(() => Out("fx/partner_box2_fx_firing") == 0, 1f);
		Assert.Equal(120f, partner.Transform.position.x);

		// Skill 25 gives the next item of its list each time; skill 4 two fever candies.
		Until(() => Dropping(4) == 1, 16f);
		partner.Data.Skill = SysTable.Get<SysTable.PARTNERSKILL>(4);
		Until(() => Dropping(21) == 2, 16f);
	}

	[Fact]
	public void FeverOverTheTimerSkipsTheSkillAndTheTimerStartsAgainAfterIt()
	{
		Run(24);
		Until(() => Time.time >= 19f, 20f);
		runner.mFeverControler.AddGauge(FeverControler.MaxGauge);
		Until(() => runner.mFeverControler.IsIng, 0.1f);
		Until(() => !runner.mFeverControler.IsIng, 10f);
		Assert.DoesNotContain("p_pororong", Log.ToString());
		SkillAt(Time.time + 20f, new Vector3(210f, 380f, 1f));
	}
}
