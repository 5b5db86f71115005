/*
 * Checks the system dialog stack: boxes pushed onto the SysUIRoot anchor, only the top one shown,
 * each button or Escape running its action once and removing the box, and timeouts that fill a
 * progress bar and stop counting while the app is paused.
 */
using UnityEngine;
using Xunit;

public class DialogTests : GameTest
{
	public DialogTests()
	{
		new GameObject("GameSystem").AddComponent<GameSystem>();
		Frames(1);
	}

	[Fact]
	public void OkBoxShowsOnTopAndItsButtonRunsTheActionOnce()
	{
		int runs = 0;
		SysDlg_OK dlg = SysDlg_OK.Push("World", "Hello", "OK", () => runs++);
		Frames(1);

		Assert.True(dlg.gameObject.activeInHierarchy);
		Assert.Same(SysDlg.parentAnchor.transform, dlg.transform.parent);
		// The first box sits at z -30; one stacked on it sits at -35.
		Assert.Equal(-30f, dlg.transform.localPosition.z);
		Assert.Equal("Hello", dlg.title.GetComponent<UILabel>().text);
		Assert.False(dlg.progress.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("SysUIRoot/Camera/Anchor/SysDlg_Back(Clone)"));

		dlg.btnOK.SendMessage("OnClick");
		Assert.Equal(1, runs);
		// Unity's overloaded == reports a destroyed object as null, so the click removed the box
		// at once.
		Assert.True(dlg == null);
		Assert.False(SysDlg.IsPushedAny);
		GameObject root = GameObject.Find("SysUIRoot");
		Assert.False(root.transform.Find("Camera/Anchor/SysDlg_Back(Clone)").gameObject.activeSelf);
		Frames(1);
		Assert.True(root.activeSelf);
		// The root stays active for one frame after the last box closes and hides on the next.
		Frames(1);
		Assert.False(root.activeSelf);
	}

	[Fact]
	public void StackedBoxesShowOnlyTheTopAndEscapeAnswersNo()
	{
		string ran = "";
		SysDlg_OK below = SysDlg_OK.Push("below", "A", "OK", () => ran += "ok ");
		SysDlg_YesNo top = SysDlg_YesNo.Push("top", "B", "Yes", () => ran += "yes ", "No", () => ran += "no ");
		Frames(1);
		Assert.False(below.gameObject.activeSelf);
		Assert.True(top.gameObject.activeSelf);
		Assert.Equal(-35f, top.transform.localPosition.z);

		Input.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.Equal("no ", ran);
		Assert.True(top == null);
		Assert.True(below.gameObject.activeSelf);
		Assert.Equal(-30f, below.transform.localPosition.z);

		SysDlg_YesNo.Push("again", "C", "Yes", () => ran += "yes ", "No", () => ran += "no ").btnYes.SendMessage("OnClick");
		Frames(2);
		Assert.True(GameObject.Find("SysUIRoot").activeSelf);
		below.btnOK.SendMessage("OnClick");
		Assert.Equal("no yes ok ", ran);
	}

	[Fact]
	public void TimeoutFillsTheBarAndRunsTheTimeoutActionOnce()
	{
		foreach (SysDlg.TimeoutAction action in new[] { SysDlg.TimeoutAction.Yes, SysDlg.TimeoutAction.No, SysDlg.TimeoutAction.None })
		{
			string ran = "";
			SysDlg_YesNo dlg = SysDlg_YesNo.Push("Q", "A", "Yes", () => ran += "Yes", "No", () => ran += "No", 2f, action);
			// With a 2 s timeout, 60 frames fill half the bar; the 120 paused frames add nothing,
			// and 61 more pass the limit, running the action named by the enum's text, or none for
			// None.
			Frames(60);
			// Time spent in the background does not count toward the timeout.
			Engine.ApplicationPause(true);
			Frames(120);
			Engine.ApplicationPause(false);
			Assert.True(dlg.progress.gameObject.activeSelf);
			Assert.InRange(dlg.progress.sliderValue, 0.49f, 0.51f);

			Frames(61);
			Assert.True(dlg == null);
			Assert.Equal(action == SysDlg.TimeoutAction.None ? "" : action.ToString(), ran);
		}
		Assert.False(SysDlg.IsPushedAny);
		Assert.DoesNotContain("Exception", Log.ToString());
	}
}
