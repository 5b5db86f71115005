using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AnimationTests : GameTest
{
	[Fact]
	public void EffectScrollsEndsAndReturnsToItsPool()
	{
		new GameObject("LevelViewer").AddComponent<LevelViewer>();
		new GameObject("FXManager").AddComponent<FXManager>();

		FX fx = FXManager.Instance.Play("fx/hurdle-boom-star", new Vector3(500f, 100f, 0f));
		Frames(55);
		Assert.True(fx.gameObject.activeSelf);
		// The first frame stands still, then the effect scrolls at the level's 320 a second.
		Assert.Equal(500f - 320f * 54 / 60, fx.transform.localPosition.x, 2);

		// Its one-second "animation" ends, it hides, and FXManager returns it the frame after.
		Frames(7);
		Assert.False(fx.gameObject.activeSelf);
		Assert.Contains(fx.gameObject, CCSys.FindPool("fx/hurdle-boom-star").available);

		Assert.Same(fx, FXManager.Instance.Play("fx/hurdle-boom-star", Vector3.zero));
		Frames(30);
		Assert.True(fx.gameObject.activeSelf);
	}

	[Fact]
	public void OneShotEndsAndAQueuedLoopFollowsIt()
	{
		Animatable shield = CCSys.Spawn<Animatable>("fx/circle-shild");
		Spine.AnimationState state = shield.GetComponent<tk2dSpineAnimation>().state;

		shield.PlayAnimation("Generation", false);
		shield.PlayQueuedAnimation("Run", true);
		Frames(25);
		Assert.Equal("Generation", state.GetAnimation(0).Name);
		Frames(155);
		Assert.Equal("Run", state.GetAnimation(0).Name);
		Assert.True(shield.IsPlay());

		// Loop off: the running cycle of the 1 s "Run" plays out, then it ends.
		shield.SetLoop(false);
		Frames(61);
		Assert.False(shield.IsPlay());

		// At speed 0 a one-shot stays playing; at speed 1 it ends after its 0.5 s.
		shield.PlayAnimation("Impact", false);
		shield.SetAnimationSpeed(0f);
		Frames(60);
		Assert.True(shield.IsPlay());
		shield.SetAnimationSpeed(1f);
		Frames(28);
		Assert.True(shield.IsPlay());
		Frames(3);
		Assert.False(shield.IsPlay());
	}

	[Fact]
	public void EventKeyFiresEventOncePerPass()
	{
		Animatable model = CCSys.Spawn<Animatable>("test_spine");
		List<string> fired = new List<string>();
		model.GetComponent<tk2dSpineAnimation>().state.Event += (sender, e) => fired.Add(e.Event.Name);

		model.PlayAnimation("shoot", true);
		Frames(60);
		Assert.Equal(new[] { "shot", "shot" }, fired);

		fired.Clear();
		model.PlayAnimation("shoot", false);
		Frames(60);
		Assert.Equal(new[] { "shot" }, fired);
	}

	[Fact]
	public void MeshHasOneQuadPerVisibleAttachmentInDrawOrder()
	{
		Animatable model = CCSys.Spawn<Animatable>("test_spine");
		MeshFilter filter = model.GetComponent<MeshFilter>();
		MeshRenderer renderer = model.GetComponent<MeshRenderer>();
		Frames(1);

		// Slots a and b show a 10 x 10 quad at x -50 and 50; slot c shows nothing.
		Assert.Equal(8, filter.sharedMesh.vertices.Length);
		Assert.Equal(12, filter.sharedMesh.GetTriangles(0).Length);
		Assert.Equal(-55f, filter.sharedMesh.vertices[0].x);

		// A slot all but faded out keeps its quad, so the submesh ranges still match the vertices.
		tk2dSpineSkeleton skeleton = model.GetComponent<tk2dSpineSkeleton>();
		skeleton.skeleton.DrawOrder[0].A = 0.001f;
		Frames(1);
		Assert.Equal(-55f, filter.sharedMesh.vertices[0].x);
		skeleton.skeleton.DrawOrder[0].A = 1f;

		model.PlayAnimation("swap");
		Frames(1);
		Assert.Equal(45f, filter.sharedMesh.vertices[0].x);

		// The blinker hides the skeleton every other interval and leaves it shown at the end.
		Blinker blinker = new Blinker();
		blinker.BeginAlpha(model, 0.5f, 0.1f, 1f, null);
		for (int i = 0; i < 8; i++)
		{
			Frames(1);
			blinker.Process();
		}
		Frames(1);
		Assert.False(renderer.enabled);
		while (blinker.IsIng)
		{
			Frames(1);
			blinker.Process();
		}
		Frames(1);
		Assert.True(renderer.enabled);

		// A replaced asset is built anew.
		skeleton.skeletonDataAsset = (tk2dSpineSkeletonDataAsset)Resources.Load("Spine/fx");
		skeleton.UpdateSkeleton();
		Assert.Same(skeleton.skeletonDataAsset.GetSkeletonData(), skeleton.skeleton.Data);
	}
}
