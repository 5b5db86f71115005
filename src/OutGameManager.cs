using System.Collections;
using UnityEngine;

/// <summary>
/// The lobby.
/// </summary>
public class OutGameManager : SingletonMonoBehaviour<OutGameManager>
{
	/// <summary>
	/// Plays a CCSound clip after the delay (scaled seconds).
	/// </summary>
	public void PlayAudio(string soundName, float delay)
	{
		StartCoroutine(PlayAudioDelayed(soundName, delay));
	}

	/// <summary>
	/// Refreshes the lobby's partner list from the account; the lobby has no list yet.
	/// </summary>
	public void SetPartnerList()
	{
	}

	private IEnumerator PlayAudioDelayed(string soundName, float delay)
	{
		yield return new WaitForSeconds(delay);
		CCSound.Play(soundName);
	}
}
