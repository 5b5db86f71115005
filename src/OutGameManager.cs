using System.Collections;
using UnityEngine;

/// <summary>
/// The lobby. It builds the lobby's UI, which the scene held: "TopLayer" with the candymon pick
/// window and its popups, the candymon book, the back layer and the partner level-up window. The lobby's
/// music plays from its start.
/// </summary>
public class OutGameManager : SingletonMonoBehaviour<OutGameManager>
{
	protected override void Awake()
	{
		base.Awake();
		// The book window finds its parts by absolute paths from "TopLayer".
		GameObject top = Instantiate(Resources.Load("UI/TopLayer")) as GameObject;
		top.name = "TopLayer";
		CCSound.Play("bgm_lobby");
	}

	/// <summary>
	/// Plays a CCSound clip after the delay (scaled seconds).
	/// </summary>
	public void PlayAudio(string soundName, float delay)
	{
		StartCoroutine(PlayAudioDelayed(soundName, delay));
	}

	/// <summary>
	/// Refreshes the lobby's partner list, the book's sorted list, from the account.
	/// </summary>
	public void SetPartnerList()
	{
		if (CandymonBookSlot.mDatas != null)
			CandymonBookSlot.SetDatas();
	}

	private IEnumerator PlayAudioDelayed(string soundName, float delay)
	{
		yield return new WaitForSeconds(delay);
		CCSound.Play(soundName);
	}
}
