// The lobby's example calls: a candymon pick and the candymon book, as the screens that open them
// would, a finger dragging the book's list, and the lobby's open windows for status.
using System.Text;
using UnityEngine;

public static class LobbyCommands
{
	/// <summary>pick SID COIN: as the capsule screen, marks a level-up when the account owns SID, grants SID when
	/// COIN is 0, then opens the pick.</summary>
	public static void Pick(string argument)
	{
		string[] words = argument.Split(' ');
		int sid = int.Parse(words[0]);
		int coin = words.Length > 1 ? int.Parse(words[1]) : 0;
		CandymonPickWindow.Self.CandymonLevelUp = Account.Instance.GetPartnerLv(sid) > 0;
		if (coin == 0)
			Account.Instance.AddPartner(sid);
		CandymonPickWindow.Self.Show(sid, coin);
	}

	/// <summary>drag DY: a finger on the book's list moving up by DY pixels (down when negative).</summary>
	public static void Drag(float dy)
	{
		UIDragCamera list = Object.FindObjectOfType(typeof(UIDragCamera)) as UIDragCamera;
		list.SendMessage("OnDrag", new Vector2(0f, dy));
	}

	/// <summary>The open windows: the book while its slots run, and each active window.</summary>
	public static void Status(StringBuilder sb)
	{
		string open = "";
		UIDragCamera list = Object.FindObjectOfType(typeof(UIDragCamera)) as UIDragCamera;
		if (list != null && list.GetComponent<CandymonBookSlot>().enabled)
			open += " CandymonBook";
		MonoBehaviour[] windows = { CandymonPickWindow.Self, CandymonPickOkWindow.Self, CandymonPickLevelupWindow.Self,
			CandymonPickCoinWindow.Self, CandymonBookWindow.Self, PartnerLevelUpWindow.Self };
		foreach (MonoBehaviour window in windows)
		{
			if (window != null && window.gameObject.activeSelf)
				open += " " + window.name;
		}
		sb.Append(", open:").Append(open.Length > 0 ? open : " none");
	}
}
