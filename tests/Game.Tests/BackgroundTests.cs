/*
 * Drives the background set, its tints, fades and fever backdrop, plus the combo row and hint, by
 * stepping the engine frame by frame and checking positions, colours and active flags. The
 * constructor resets ScreenStep, speedMultiplier and speed, boots GameSystem and InGameManager for
 * a frame, makes the runner invincible and keeps the candy background's first two layers as hills
 * and trees. Frames count 60 to a second: the 228 frames before the half-weight check are the 3.8
 * s its comment names.
 */
using UnityEngine;
using Xunit;

public class BackgroundTests : GameTest
{
	readonly CCBackgroundSet set;
	readonly CCBackgroundLayer hills, trees;

	public BackgroundTests()
	{
		// ScreenStep 0 leaves colours undimmed; the tint method shows step 1 scaling each channel
		// by 0.75.
		GameSettings.ScreenStep = 0;
		CCBackgroundSet.speedMultiplier = 1f;
		// As a hurdle death leaves it.
		CCBackgroundSet.speed = 0f;
		new GameObject("GameSystem").AddComponent<GameSystem>();
		new GameObject("InGameManager").AddComponent<InGameManager>();
		Frames(1);
		// No hurdle may slow play while the layers are measured against the level speed.
		Character.Self.SetInvincible(1000f, Color.white);
		set = CCBackgroundSet.Self;
		hills = Layers("candy")[0];
		trees = Layers("candy")[1];
	}

	System.Collections.Generic.List<CCBackgroundLayer> Layers(string background)
	{
		return set.GetBackground(background).GetComponent<CCBackground>().layers;
	}

	tk2dSprite Sprite(string path)
	{
		return set.transform.Find(path).GetComponent<tk2dSprite>();
	}

	/// <summary>
	/// Folds a position that has scrolled a whole width or more to the left back by whole widths;
	/// anything above -width comes back as it is. With width 1024, -1100 becomes -76 and -1024
	/// becomes 0.
	/// </summary>
	static float Wrap(float x, float width)
	{
		while (x <= -width) x += width;
		return x;
	}

	[Fact]
	public void LayersScrollAtTheirStepsAndWrapWithTheirCloneAndTheLevelFadesToItsBackground()
	{
		Assert.Equal(1f, CCBackgroundSet.speed);
		Frames(60 * 6);
		Assert.False(set.overrideSpeed);

		GameSystem.Instance.masterScrollSpeed = 2f;
		CCBackgroundSet.speedMultiplier = 1.5f;
		float h = hills.x, t = trees.x;
		Frames(60 * 3);
		// Steps scale by masterScrollSpeed 2 × speedMultiplier 1.5 = 3, so in 3 s hills move 32 ×
		// 3 × 3 = 288 and trees 96 × 9 = 864, each folded by its own width.
		Assert.Equal(Wrap(h - 32f * 3f * 3f, 1024f), hills.x, 1);
		Assert.Equal(Wrap(t - 96f * 3f * 3f, 960f), trees.x, 1);
		// The clone rides one width, 960, to the right of the trees layer at y 96 and z 40, under
		// the same parent.
		Assert.Equal(new Vector3(trees.x + 960f, 96f, 40f), trees.second.transform.localPosition);
		Assert.Equal(trees.first.transform.parent, trees.second.transform.parent);

		CCBackgroundSet.speed = 0f;
		h = hills.x;
		Frames(10);
		Assert.Equal(h, hills.x);
		CCBackgroundSet.speed = 1f;

		while (LevelViewer.Self.viewerPosition < 6000f)
			Frames(1);
		Frames(150);
		Assert.Equal("night", set.currentBackgroundName);
		Assert.False(set.GetBackground("candy").activeSelf);
		Assert.Equal(new Color(1f, 1f, 0.8f, 1f), Sprite("night/stars/star").color);
	}

	[Fact]
	public void StartOfRunOverrideHoldsThenFollowsTheLevelSpeedAndBlendsBack()
	{
		Frames(40);
		Assert.Equal(0f, hills.x);
		Assert.Equal(0f, trees.x);

		Frames(20);
		float h = hills.x, t = trees.x;
		// After the hold both layers follow the level speed rather than their own steps: 160 in 30
		// frames is 320 per second.
		Frames(30);
		Assert.Equal(h - 160f, hills.x, 1);
		Assert.Equal(t - 160f, trees.x, 1);

		// At 3.8 s the weight is a half: halfway between the step and the level speed.
		Frames(137);
		// Wrapping the difference as well keeps the one-frame move right if hills wraps between
		// the reads: a jump of +1024 makes a move of about 2.93 read as about -1021, which folds
		// back.
		h = Wrap(hills.x, 1024f);
		Frames(1);
		// Halfway from the hills step of 32 to the level's 320 is 176 per second, about 2.93 per
		// frame.
		Assert.Equal(0.5f, set.overrideSpeed_Weight, 2);
		Assert.InRange(Wrap(h - hills.x, 1024f), 176f / 60f - 0.05f, 176f / 60f + 0.05f);

		// 132 more frames make 6 s, when the override is off and hills is back to 32 per second.
		Frames(60 * 2 + 12);
		Assert.False(set.overrideSpeed);
		h = hills.x;
		Frames(60);
		Assert.Equal(Wrap(h - 32f, 1024f), hills.x, 1);
	}

	[Fact]
	public void TintReachesItsColourOverItsDurationDarkenedByTheScreenStep()
	{
		GameSettings.ScreenStep = 1;
		// The tint starts from white, as a background spawned at this step has it.
		set.ClearColorModulation();
		set.SetColorModulation(new Color(1f, 0f, 0.5f, 1f), 1f);
		Frames(30);
		Color c = Sprite("candy/hills/hill").color;
		// Half of the 1 s tint has run; each channel is a base value × the tint's progress × 0.75
		// for step 1, so green is 0.9 × 0.5 (halfway from 1 to 0) × 0.75 and blue 0.6 × 0.75
		// (halfway from 1 to 0.5) × 0.75.
		Assert.Equal(0.6f * 0.75f, c.r, 0.001f);
		Assert.Equal(0.9f * 0.5f * 0.75f, c.g, 0.001f);
		Assert.Equal(0.6f * 0.75f * 0.75f, c.b, 0.001f);

		Frames(40);
		c = Sprite("candy/hills_Secondary/hill").color;
		Assert.Equal(0.6f * 0.75f, c.r, 0.001f);
		Assert.Equal(0f, c.g, 0.001f);
		Assert.Equal(0.6f * 0.5f * 0.75f, c.b, 0.001f);
		Assert.Equal(1f, c.a);
		GameSettings.ScreenStep = 0;
	}

	[Fact]
	public void FadingSwapCallsItsActionBetweenTheFadesAndShowsTheNewBackground()
	{
		string seen = null;
		Color dark = Color.white;
		set.SetBackground("night", 0.5f, n => { seen = n + " over " + set.currentBackgroundName; dark = Sprite("candy/hills/hill").color; }, Color.black);
		Frames(15);
		Assert.Null(seen);
		Assert.InRange(Sprite("candy/hills/hill").color.g, 0.4f, 0.5f);

		Frames(20);
		Assert.Equal("night over candy", seen);
		Assert.Equal(0f, dark.g);
		Assert.True(set.GetBackground("night").activeSelf);
		Assert.False(set.GetBackground("candy").activeSelf);

		Frames(35);
		Assert.Equal(new Color(1f, 1f, 0.8f, 1f), Sprite("night/stars/star").color);
	}

	[Fact]
	public void FeverShowsAndHidesTheFeverBackdropUnderTheForeCover()
	{
		GameObject candy = set.GetBackground("candy");
		Transform fore = set.transform.Find("$fore_cover$");
		set.transform.Find("$back_cover$").localPosition = new Vector3(5f, 7f, 0f);
		int calls = 0;

		set.EnterFeverMode(0.5f, 0.5f, n => calls++, Color.white);
		Frames(15);
		Assert.True(fore.gameObject.activeSelf);
		Assert.InRange(fore.GetComponent<tk2dSprite>().color.a, 0.4f, 0.6f);
		Assert.False(set.feverBackground.activeSelf);
		Frames(20);
		Assert.Equal(1, calls);
		Assert.True(set.feverBackground.activeSelf);
		Assert.False(candy.activeSelf);
		Frames(40);
		Assert.False(fore.gameObject.activeSelf);

		set.ExitFeverMode(0.5f, 0.5f, n => calls++, Color.white);
		Frames(75);
		Assert.Equal(2, calls);
		Assert.False(set.feverBackground.activeSelf);
		Assert.True(candy.activeSelf);
		Assert.Equal(new Vector3(0f, 0f, -92f), fore.localPosition);
	}

	[Fact]
	public void GradientMeshHasARowPerColourStopDimmedByTheScreenStep()
	{
		GameSettings.ScreenStep = 2;
		// The mesh is built when the object is instantiated, so ScreenStep 2 must be set before
		// Instantiate and can be reset right after.
		GameObject sky = (GameObject)Object.Instantiate(set.transform.Find("candy/sky").gameObject);
		GameSettings.ScreenStep = 0;
		Mesh mesh = sky.GetComponent<MeshFilter>().sharedMesh;

		// Three colour stops give three rows of two vertices; the two bands between them take four
		// triangles, 12 indices.
		Assert.Equal(6, mesh.vertices.Length);
		Assert.Equal(12, mesh.GetTriangles(0).Length);
		Assert.Equal((Color32)new Color(0.5f, 0.4f, 0.45f, 1f), mesh.colors32[0]);
		Assert.Equal((Color32)new Color(0.3f, 0.4f, 0.5f, 1f), mesh.colors32[3]);
		Assert.Equal((Color32)new Color(0.15f, 0.25f, 0.5f, 1f), mesh.colors32[5]);
		Assert.Equal(new Vector3(0f, 0f, 0f), mesh.vertices[0]);
		// The middle stop stands at 60% of the height.
		Assert.Equal(384f, mesh.vertices[2].z, 3);
		Assert.Equal(new Vector3(960f, 0f, 640f), mesh.vertices[5]);
	}

	[Fact]
	public void ComboShowsItsCountHoldsASecondAndSlidesOut()
	{
		Transform combo = HUD.Self.transform.Find("Combo");
		ComboText.Play(3, 0f);
		Frames(31);
		Assert.Equal(new Vector3(-100f, 217f, 0f), combo.localPosition);
		Assert.Equal("x3", combo.Find("ComboText").GetComponent<UILabel>().text);
		Frames(55);
		Assert.Equal(new Vector3(-100f, 217f, 0f), combo.localPosition);
		Frames(40);
		Assert.Equal(new Vector3(700f, 217f, 0f), combo.localPosition);

		// With an exp boost the row sits lower; a count of 0 shows nothing.
		Account.Instance.UseExpUpBoostItem = true;
		// The boost flag is read at Play: it is cleared before any frame runs, yet the row sits at
		// 174. The Play(0) after it leaves x5 showing.
		ComboText.Play(5, 0f);
		ComboText.Play(0, 0f);
		Account.Instance.UseExpUpBoostItem = false;
		Frames(31);
		Assert.Equal(new Vector3(-100f, 174f, 0f), combo.localPosition);
		Assert.Equal("x5", combo.Find("ComboText").GetComponent<UILabel>().text);
	}

	[Fact]
	public void HintShowsItsStringForFourSecondsAfterOne()
	{
		TutoAniIcon hint = TutoAniIcon.Self;
		Assert.False(hint.gameObject.activeSelf);
		// The hint is active within 55 frames but parked at y -100000 until about a second has
		// passed; it then stays 4 s.
		hint.Show(7001);
		Frames(55);
		Assert.True(hint.gameObject.activeSelf);
		Assert.Equal(-100000f, hint.transform.localPosition.y);
		Assert.Equal("Tap to jump over the gap!", hint.transform.Find("TabDescRoot/Text").GetComponent<UILabel>().text);
		Frames(10);
		Assert.Equal(Vector3.zero, hint.transform.localPosition);
		Frames(60 * 4 - 10);
		Assert.True(hint.gameObject.activeSelf);
		Frames(10);
		Assert.False(hint.gameObject.activeSelf);
	}
}
