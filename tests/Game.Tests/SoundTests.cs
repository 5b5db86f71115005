/*
 * Tests CCSound, booted the way the host boots it. Each test plays clips and reads the "[sound]"
 * log lines and the state of the 32 pooled sources. Volume and pitch come from several factors,
 * and group mutes, pause, fades and aliases are also checked.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	/// <summary>Boots as the host does: GameSystem makes and inits the sound system, then a frame runs.</summary>
	static CCSound Boot()
	{
		new GameObject("GameSystem").AddComponent<GameSystem>();
		Frames(1);
		return CCSound.Instance;
	}

	static CCSoundSource Source(string clipName)
	{
		return CCSound.Instance.sources.Find(s => s.clip != null && s.clip.name == clipName);
	}

	int Starts(string clipName)
	{
		// The space after the name keeps clips whose names only begin with clipName out of the
		// count.
		return Regex.Matches(Log.ToString(), @"\[sound\] " + clipName + " ").Count;
	}

	[Fact]
	public void PlayStartsTheClipAtTheComputedVolumeAndPitchAndFreesItsSourceAtTheEnd()
	{
		CCSound sound = Boot();
		Assert.Equal(32, sound.sources.Count);
		Assert.NotNull(Object.FindObjectOfType(typeof(AudioListener)));

		CCSound.SetMasterVolume(0.5f);
		sound.sfxVolume = 0.5f;
		CCSound.SetGroupPitch("ui", 2f);
		// Volume 0.8 times master 0.5 times sfx 0.5 is 0.2; pitch 0.75 times the ui group's 2 is
		// 1.5.
		CCSound.Play("ui_pop", 0.8f, 0.75f);

		Assert.Contains("[sound] ui_pop volume 0.2 pitch 1.5", Log.ToString());
		CCSoundSource source = Source("ui_pop");
		// 0.3 s of clip at pitch 1.5 last 0.2 s.
		Frames(11);
		Assert.True(source.Playing);
		Frames(4);
		Assert.Null(source.clip);
	}

	[Fact]
	public void BgmCrossfadesThePlayingBgm()
	{
		CCSound sound = Boot();
		CCSound.Play("bgm_lobby");
		CCSoundSource first = Source("bgm_lobby");
		Frames(30);

		// The new bgm plays on another source and fades in over 1 s while the first fades out, so
		// both are near half after 30 frames.
		CCSound.Play("bgm_lobby", fadeInDuration: 1f);
		CCSoundSource second = sound.sources.Find(s => s.clip != null && s != first);
		Frames(30);
		Assert.True(first.Playing);
		Assert.InRange(first.audioSource.volume, 0.45f, 0.55f);
		Assert.InRange(second.audioSource.volume, 0.45f, 0.55f);

		// After the fade the first source is freed and the new one becomes the bgm source.
		Frames(35);
		Assert.Null(first.clip);
		Assert.Equal(1f, second.audioSource.volume);
		Assert.Same(second, CCSound.GetBGMSource());
	}

	[Fact]
	public void RepeatsWithinTheGapAreDroppedAndMaxPoliesLimitsTheCopies()
	{
		CCSound sound = Boot();
		sound.bank.GetClip("hurdle_die").maxPolies = 2;

		// A second play in the same frame falls within the gap and is dropped.
		CCSound.Play("hurdle_die");
		CCSound.Play("hurdle_die");
		Assert.Equal(1, Starts("hurdle_die"));

		// After 7 frames a play starts a second copy. The next one, with two copies playing, is
		// not started, as maxPolies is 2.
		Frames(7);
		CCSound.Play("hurdle_die");
		Frames(7);
		CCSound.Play("hurdle_die");
		Assert.Equal(2, Starts("hurdle_die"));
		Assert.Equal(2, sound.sources.FindAll(s => s.clip != null && s.Playing).Count);
	}

	[Fact]
	public void GroupVolumeGroupAndMasterMuteSilencePlayingSources()
	{
		CCSound sound = Boot();
		CCSound.Play("bgm_lobby");
		CCSound.Play("ui_pop");
		AudioSource bgm = Source("bgm_lobby").audioSource, pop = Source("ui_pop").audioSource;

		// Muting the ui group silences only ui_pop, bgmMute only the bgm, and Mute both; clearing
		// them gives back full volume.
		sound.SetGroupMute("ui", true);
		Assert.Equal(new[] { 1f, 0f }, new[] { bgm.volume, pop.volume });
		sound.SetGroupMute("ui", false);
		sound.bgmMute = true;
		Assert.Equal(new[] { 0f, 1f }, new[] { bgm.volume, pop.volume });
		sound.bgmMute = false;
		sound.Mute = true;
		Assert.Equal(new[] { 0f, 0f }, new[] { bgm.volume, pop.volume });
		sound.Mute = false;
		Assert.Equal(new[] { 1f, 1f }, new[] { bgm.volume, pop.volume });
	}

	[Fact]
	public void PausedHoldsPlayingSourcesAndIgnoresPlaysUntilResumed()
	{
		CCSound sound = Boot();
		CCSound.Play("ui_pop");
		CCSoundSource pop = Source("ui_pop");
		Frames(6);

		// While paused, the playing source keeps its clip but stops, and new plays are not
		// started.
		sound.Paused = true;
		CCSound.Play("hurdle_die");
		Frames(60);
		Assert.False(pop.Playing);
		Assert.NotNull(pop.clip);
		Assert.Equal(0, Starts("hurdle_die"));

		sound.Paused = false;
		Assert.True(pop.Playing);
		// 0.1 s of the 0.3 s clip had played.
		Frames(10);
		Assert.True(pop.Playing);
		Frames(5);
		Assert.Null(pop.clip);
	}

	[Fact]
	public void SetSmoothVolumeRampsToItsTargetInRealTime()
	{
		Boot();
		CCSound.Play("bgm_lobby");
		AudioSource bgm = Source("bgm_lobby").audioSource;
		// At 5 times speed the ramp still goes by real time.
		Time.timeScale = 5f;

		// Volume holds at 1 for 0.5 s, then falls to 0.2 over 0.5 s, passing 0.6 halfway.
		CCSound.SetSmoothVolume("bgm_lobby", 0.2f, 0.5f, 0.5f);
		Frames(30);
		Assert.InRange(bgm.volume, 0.99f, 1f);
		Frames(15);
		Assert.InRange(bgm.volume, 0.58f, 0.62f);
		Frames(20);
		Assert.Equal(0.2f, bgm.volume, 4);
	}

	[Fact]
	public void AnAliasPlaysItsClip()
	{
		Boot();
		// Playing the alias starts and logs the clip it names; after ClearAliases the alias is an
		// unknown clip.
		CCSound.SetAlias("pop", "ui_pop");
		CCSound.Play("pop");
		Assert.Equal(1, Starts("ui_pop"));
		Assert.True(CCSound.IsPlaying("pop"));

		CCSound.ClearAliases();
		CCSound.Play("pop");
		Assert.Contains("Cannot find out clip 'pop'", Log.ToString());
	}
}
