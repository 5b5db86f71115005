/*
 * Checks the lobby's partner pick, its result popups and the partner book with its scrolling
 * slots. The constructor clears CandymonBookSlot's static mSlots through reflection, then boots
 * GameSystem and OutGameManager for a frame. Find looks under TopLayer/Anchor, and Text splits a
 * path at its first slash into a window and a child path, returning the child's sprite name when
 * it has a UISprite and its label text otherwise.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
	/// <summary>Boots the lobby as the host does; the book first forgets the last scene's slots, as a level load does.</summary>
	public LobbyTests()
	{
		typeof(CandymonBookSlot).GetField("mSlots", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		new GameObject("GameSystem").AddComponent<GameSystem>();
		new GameObject("OutGameManager").AddComponent<OutGameManager>();
		Frames(1);
	}

	static GameObject Find(string path)
	{
		return GameObject.Find("TopLayer/Anchor/" + path);
	}

	static string Text(string path)
	{
		// For CandymonPickOkWindow/Ability/Ability1 the window is CandymonPickOkWindow and the
		// child path Ability/Ability1.
		Transform t = Find(path.Substring(0, path.IndexOf('/'))).transform.Find(path.Substring(path.IndexOf('/') + 1));
		UISprite sprite = t.GetComponent<UISprite>();
		return sprite != null ? sprite.spriteName : t.GetComponent<UILabel>().text;
	}

	[Fact]
	public void PickOfANewPartnerPlaysItsSoundsOnTimeShowsItAndOkClosesBoth()
	{
		// Picks partner 2 with 0 coins; the account does not own it yet.
		LobbyCommands.Pick("2 0");
		float start = Time.time;
		string[] sounds = { "cball_drop", "cball_rattle", "cball_open", "cball_", "cball_sharang" };
		Dictionary<string, float> heard = new Dictionary<string, float>();
		for (int i = 0; i < 7 * 60 + 2; i++)
		{
			Frames(1);
			// Only each sound's first time is kept; the trailing space makes cball_ match that
			// exact name and not cball_drop or the others.
			foreach (string s in sounds)
				if (!heard.ContainsKey(s) && Log.ToString().Contains("[sound] " + s + " "))
					heard[s] = Time.time - start;
		}
		// Each sound must play within 0.05 s after 0, 1, 3, 5 and 7 s; the 422 frames cover the 7
		// s.
		float[] at = { 0f, 1f, 3f, 5f, 7f };
		for (int i = 0; i < sounds.Length; i++)
			Assert.InRange(heard[sounds[i]], at[i], at[i] + 0.05f);

		Assert.Equal(new Vector3(0f, -93f, -10f), Find("CandymonPickWindow").transform.Find("partner_basic_2").localPosition);
		Assert.NotNull(Find("CandymonPickOkWindow/Model/partner_basic_2"));
		Assert.Equal("Jelly", Text("CandymonPickOkWindow/Name"));
		Assert.Equal("class_c", Text("CandymonPickOkWindow/Class"));
		Assert.Equal("Candy bonus", Text("CandymonPickOkWindow/Ability/Ability1"));
		Assert.Null(Find("CandymonPickLevelupWindow"));

		// OK closes both windows and the back layer within 60 frames and starts the lobby music.
		Find("CandymonPickOkWindow/OK").SendMessage("OnClick");
		Frames(60);
		Assert.Null(Find("CandymonPickOkWindow"));
		Assert.Null(Find("CandymonPickWindow"));
		Assert.Null(GameObject.Find("TopLayer/Anchor/TopBack"));
		Assert.Contains("[sound] bgm_lobby", Log.ToString());

		// The pick granted the partner: the book shows it owned.
		CandymonBookSlot.Show();
		Frames(1);
		int owned = CandymonBookSlot.mDatas.FindIndex(p => p.ID == 2);
		Assert.Equal(1, Account.Instance.GetPartnerLv(2));
		Assert.False(Find("CandymonBook/List/Slot" + owned).transform.Find("lock").gameObject.activeSelf);
	}

	[Fact]
	public void OwnedPartnerGivesTheLevelUpPopupAndCoinsGiveTheCoinPopup()
	{
		// Partner 23 is owned at level 3, so the pick raises it to 4 and shows the level-up popup
		// instead of the OK one.
		LobbyCommands.Pick("23 0");
		Frames(7 * 60 + 2);
		Assert.Equal("3", Text("CandymonPickLevelupWindow/OldLevel"));
		Assert.Equal("4", Text("CandymonPickLevelupWindow/NewLevel"));
		Assert.Equal("Turns hurdles into candy for 24 blocks", Text("CandymonPickLevelupWindow/OldDesc"));
		Assert.Equal("Turns hurdles into candy for 26 blocks", Text("CandymonPickLevelupWindow/NewDesc"));
		Assert.Null(Find("CandymonPickOkWindow"));
		Assert.False(CandymonPickWindow.Self.CandymonLevelUp);
		Find("CandymonPickLevelupWindow/OK").SendMessage("OnClick");
		Frames(60);
		Assert.Null(Find("CandymonPickLevelupWindow"));

		// Coins win over the level-up of an owned partner.
		LobbyCommands.Pick("23 12500");
		Frames(7 * 60 + 2);
		// The count is written with a group separator, as the invariant culture set for each run
		// gives.
		Assert.Equal("12,500", Text("CandymonPickCoinWindow/Coin"));
		Assert.Equal("Angel", Text("CandymonPickCoinWindow/Name"));
		Assert.Null(Find("CandymonPickLevelupWindow"));
	}

	[Fact]
	public void BookBindsTheSlotsToTheSortedListAndAClickShowsThatPartner()
	{
		// newLabelLimitTime is static; MaxValue during Show marks the new partners, and the
		// finally puts MinValue back even if Show throws.
		GameSystem.newLabelLimitTime = DateTime.MaxValue;
		try
		{
			CandymonBookSlot.Show();
			Frames(1);
		}
		finally
		{
			GameSystem.newLabelLimitTime = DateTime.MinValue;
		}
		List<SysTable.PARTNER> list = CandymonBookSlot.mDatas;
		// Owned first (23, 1, 27), then the others; each group by class r, s, a, b, then the rest.
		Func<int, int> rank = i => { int r = "rsab".IndexOf(list[i].PartnerClass); return r < 0 ? 4 : r; };
		for (int i = 0; i < list.Count; i++)
		{
			Assert.Equal(i < 3, Account.Instance.GetPartnerLv(list[i].ID) > 0);
			// Skipping 0 and 3 lets the class order restart where the owned group and the unowned
			// group begin.
			if (i != 0 && i != 3)
				Assert.True(rank(i - 1) <= rank(i));
		}
		for (int i = 0; i < 12; i++)
		{
			Transform slot = Find("CandymonBook/List/Slot" + i).transform;
			Assert.Equal(list[i].Name, slot.Find("Name").GetComponent<UILabel>().text);
			Assert.Equal(i >= 3, slot.Find("lock").gameObject.activeSelf);
			Assert.Equal(list[i].ID >= 23 && list[i].ID <= 26, slot.Find("NEW").gameObject.activeSelf);
		}

		Find("CandymonBook/List/Slot1").SendMessage("OnClick");
		Assert.Equal(list[1].Name, Text("CandymonBookWindow/Name"));
		Assert.Equal("Speed up", Text("CandymonBookWindow/Ability1"));
		Assert.StartsWith(list[1].Name + " ", Text("CandymonBookWindow/List/Grid/Desc"));
		Assert.Equal(new Vector3(-150f, 0f, -1f), Find("CandymonBookWindow").transform.Find(list[1].ModelName).localPosition);

		// Behind the partner level-up window a click changes nothing.
		PartnerLevelUpWindow.Self.Show();
		Find("CandymonBook/List/Slot0").SendMessage("OnClick");
		Assert.Equal(list[1].Name, Text("CandymonBookWindow/Name"));
	}

	[Fact]
	public void DraggingMovesASlotPastItsBandAndAnotherShowRebindsVisibleSlots()
	{
		CandymonBookSlot.Show();
		List<SysTable.PARTNER> list = CandymonBookSlot.mDatas;
		// A drag of 100 moves slot 0 past its band to 582.09686 below its rest at -47900, where it
		// shows list[12]; dragging back by 110 returns it to rest and list[0].
		LobbyCommands.Drag(100f);
		Frames(1);
		Transform slot0 = Find("CandymonBook/List/Slot0").transform;
		Assert.Equal(-47900f - 582.09686f, slot0.localPosition.y, 2);
		Assert.Equal(list[12].Name, slot0.Find("Name").GetComponent<UILabel>().text);
		Assert.Equal(-48045.524f, Find("CandymonBook/List/Slot3").transform.localPosition.y, 2);
		LobbyCommands.Drag(-110f);
		Frames(1);
		Assert.Equal(-47900f, slot0.localPosition.y, 2);
		Assert.Equal(list[0].Name, slot0.Find("Name").GetComponent<UILabel>().text);

		// A partner gained since the last show moves into the owned rows at once.
		Account.Instance.MyPartners().Add(new AHCandymonInfo(2, 1));
		try
		{
			CandymonBookSlot.Show();
			Transform slot3 = Find("CandymonBook/List/Slot3").transform;
			Assert.Equal("Jelly", slot3.Find("Name").GetComponent<UILabel>().text);
			Assert.False(slot3.Find("lock").gameObject.activeSelf);
		}
		finally
		{
			// The finally takes the added partner off again so the account is as it was even if a
			// check fails.
			Account.Instance.MyPartners().RemoveAt(Account.Instance.MyPartners().Count - 1);
		}
	}
}
