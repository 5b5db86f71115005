// The host: plays the engine's part for the game. It builds the scene's root objects, steps
// frames of 1/60 s and feeds input, reading one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Drives the game from standard input: each line is a command word and an optional argument, and
/// most commands end by stepping one frame so their effect shows in a later status or show.
/// </summary>
static class Program
{
	const float Frame = 1f / 60f;

	static int Main(string[] args)
	{
		// Invariant culture makes float.Parse read "0.5" the same on any machine locale, for wait,
		// drag and dialog timeouts.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		string scene = args.Length > 0 ? args[0] : "run";
		if (scene != "run" && scene != "lobby")
		{
			Console.WriteLine("usage: host run|lobby [--character ID] [--partner ID] [--seed N]");
			return 2;
		}
		// Options come as flag and value pairs after the scene name; a trailing flag without a
		// value is ignored, every value must parse as an int even for an unknown flag, and
		// --partner takes the owned record for the id or else a new level 1 record.
		for (int i = 1; i + 1 < args.Length; i += 2)
		{
			int value = int.Parse(args[i + 1]);
			if (args[i] == "--seed")
				UnityEngine.Random.seed = value;
			else if (args[i] == "--character")
				Account.Instance.SelectCharacter = value;
			else if (args[i] == "--partner")
				Account.Instance.SelectPartner = Account.Instance.MyPartners().Find(p => p.Sid == value) ?? new AHCandymonInfo(value, 1);
		}

		// GameSystem is created first in both scenes, then the run or lobby manager, and one frame
		// is stepped before the first command is read.
		new GameObject("GameSystem").AddComponent<GameSystem>();
		if (scene == "run")
			new GameObject("InGameManager").AddComponent<InGameManager>();
		else
			new GameObject("OutGameManager").AddComponent<OutGameManager>();
		Engine.Step(Frame);

		string line;
		// End of input ends the host with exit code 0, as quit does.
		while ((line = Console.ReadLine()) != null)
		{
			// At most two parts, so the argument keeps its inner spaces for commands such as pick
			// and ok.
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			string argument = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "wait":
					// Seconds are rounded to whole frames: "wait 0.5" steps 30 frames, and "wait
					// 0.005" rounds 0.3 down to none.
					Steps((int)Math.Round(float.Parse(argument) / Frame));
					break;
				case "frames":
					Steps(int.Parse(argument));
					break;
				// A tap is a press frame followed by a release frame, two frames in all.
				case "tap":
					Touch(true);
					Touch(false);
					break;
				case "press":
				case "release":
					Touch(words[0] == "press");
					break;
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
					Engine.Step(Frame);
					break;
				case "click":
					Click(argument);
					break;
				case "ok":
				case "yesno":
					// Title, text and timeout are split on single spaces, so title and text are
					// one word each.
					Dialog(words[0], argument.Split(' '));
					break;
				case "show":
					Show(argument);
					break;
				case "status":
					Status(scene);
					break;
				case "pick":
					LobbyCommands.Pick(argument);
					Engine.Step(Frame);
					break;
				case "book":
					CandymonBookSlot.Show();
					Engine.Step(Frame);
					break;
				case "drag":
					LobbyCommands.Drag(float.Parse(argument));
					Engine.Step(Frame);
					break;
				case "combo":
					ComboText.Play(int.Parse(argument), 0f);
					Engine.Step(Frame);
					break;
				case "hint":
					TutoAniIcon.Self.Show(int.Parse(argument));
					Engine.Step(Frame);
					break;
				case "patch":
					PatchCommands.Patch(argument);
					break;
				case "image":
					PatchCommands.Image(argument);
					break;
				case "quit":
					return 0;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					break;
			}
		}
		return 0;
	}

	/// <summary>
	/// A count of zero or less steps no frames.
	/// </summary>
	static void Steps(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Step(Frame);
	}

	/// <summary>
	/// Prints one line: time, frame and table state, then the runner's details in the run scene or
	/// the open windows in the lobby.
	/// </summary>
	static void Status(string scene)
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("time {0:0.00} s, frame {1}", Time.realtimeSinceStartup, Time.frameCount);
		sb.AppendFormat(", tables {0}", SysTable.loaded ? "loaded" : "not loaded");
		if (scene == "run")
		{
			Character runner = Character.Self;
			sb.AppendFormat(", distance {0:0}, level speed {1:0.#}, timeScale {2:0.##}, score {3}{4}",
				runner.Distance, LevelViewer.Self.Speed, Time.timeScale, InGameManager.Self.Score, InGameManager.Self.IsOver ? " (run over)" : "");
			sb.AppendFormat(", candy {0:0.#}, control {1}, runner at {2}, partner at {3}",
				runner.Status.CandyTime, runner.Control, runner.Transform.position, runner.mCandymon.Transform.position);
			sb.AppendFormat(", coins {0}, fever {1}/{2}{3}", InGameManager.Self.Coin, runner.mFeverControler.Gauge, FeverControler.MaxGauge, runner.mFeverControler.IsIng ? " on" : "");
			Spine.Animation clip = runner.mModels[0].mAnimation.state.GetAnimation(0);
			sb.AppendFormat(", skill {0}, clip {1}, magnet reach {2:0}", runner.mImm.GetType().Name, clip == null ? "none" : clip.Name, runner.mMagnetControler.Reach);
			PartnerSkill(sb, runner.mCandymon);
			// The partner is removed from the follower list so the tailer count covers only the
			// others; hidden tailers are still listed.
			List<Tailer> line = runner.Followers();
			line.Remove(runner.mCandymon);
			sb.AppendFormat(", tailers {0}:", line.Count);
			foreach (Tailer tailer in line)
				sb.AppendFormat(" {0} at {1}{2}", tailer.name, tailer.Transform.position, tailer.gameObject.activeSelf ? "" : " (hidden)");
			sb.AppendFormat(", saved {0}", InGameManager.Self.SavedTailers);
		}
		else
			LobbyCommands.Status(sb);
		Console.WriteLine(sb.ToString());
	}

	/// <summary>The hurdles and items out on the level, and the partner's skill parts at work: its active
	/// boxes and effects, and its live particle effects.</summary>
	static void PartnerSkill(StringBuilder sb, Candymon partner)
	{
		int hurdles = 0, items = 0;
		// Counts pooled objects active in the hierarchy; one with both a Hurdle and an Item counts
		// as a hurdle only.
		foreach (CCPool pool in CCSys.pools.Values)
		{
			foreach (GameObject go in pool.all)
			{
				if (go != null && go.activeInHierarchy && go.GetComponent<Hurdle>() != null)
					hurdles++;
				else if (go != null && go.activeInHierarchy && go.GetComponent<Item>() != null)
					items++;
			}
		}
		sb.AppendFormat(", out {0} hurdles {1} items", hurdles, items);
		StringBuilder parts = new StringBuilder();
		for (int i = 0; i < partner.transform.childCount; i++)
		{
			Transform child = partner.transform.GetChild(i);
			ParticleSystem fx = child.GetComponent<ParticleSystem>();
			// A child counts as a skill part when it is active, is not the partner's model, and
			// has no particle system or has particles still alive.
			if (child.gameObject.activeSelf && child.gameObject != partner.Model.gameObject && (fx == null || fx.IsAlive()))
				parts.Append(' ').Append(child.name);
		}
		if (parts.Length > 0)
			sb.Append(", partner skill:").Append(parts);
	}

	/// <summary>The mouse button as a touch, held or released from the next frame on.</summary>
	static void Touch(bool pressed)
	{
		// The button state is set before the frame is stepped, so scripts see it during that
		// frame, and it stays until changed.
		Input.SetMouseButton(0, pressed);
		Engine.Step(Frame);
	}

	/// <summary>Sends OnClick to the object at the path, as NGUI's camera does for a touched collider, during a frame.</summary>
	static void Click(string path)
	{
		GameObject target = GameObject.Find(path);
		if (target == null)
			Console.WriteLine("no object at " + path);
		else
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		// A frame is stepped even when no object is found.
		Engine.Step(Frame);
	}

	/// <summary>Pushes an OK or Yes/No box as a screen would (TITLE TEXT [TIMEOUT]); its actions print which button ran.</summary>
	static void Dialog(string kind, string[] words)
	{
		string title = words[0], text = words.Length > 1 ? words[1] : "";
		float timeout = words.Length > 2 ? float.Parse(words[2]) : 0f;
		if (kind == "ok")
			SysDlg_OK.Push(text, title, okAction: () => Console.WriteLine("ok action: OK"), timeout: timeout);
		else
			SysDlg_YesNo.Push(text, title, yesAction: () => Console.WriteLine("yesno action: Yes"), noAction: () => Console.WriteLine("yesno action: No"), timeout: timeout);
		Engine.Step(Frame);
	}

	/// <summary>Prints the object at the path and its subtree: active, position, z rotation, label texts, sprite names, clips.</summary>
	static void Show(string path)
	{
		// The first path segment is found by GameObject.Find and the rest by Transform.Find below
		// it: "/UI/Panel/Button" finds "UI", then "Panel/Button" under it.
		string[] parts = path.Trim('/').Split('/', 2);
		GameObject root = GameObject.Find(parts[0]);
		Transform target = root == null ? null : (parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform);
		if (target == null)
		{
			Console.WriteLine("no object at " + path);
			return;
		}
		Show(target, 0);
	}

	/// <summary>
	/// Prints depth-first with two spaces of indent a level, inactive children included.
	/// </summary>
	static void Show(Transform t, int depth)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(' ', depth * 2).Append(t.name);
		sb.Append(t.gameObject.activeSelf ? "" : " (inactive)");
		sb.Append(' ').Append(t.localPosition);
		// The z rotation is printed only when it is not zero.
		if (t.localEulerAngles.z != 0f)
			sb.AppendFormat(" rotation z {0:0.0}", t.localEulerAngles.z);
		UILabel label = t.GetComponent<UILabel>();
		if (label != null)
			sb.AppendFormat(" label \"{0}\"", label.text);
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null)
			sb.AppendFormat(" sprite \"{0}\"", sprite.spriteName);
		tk2dSprite tinted = t.GetComponent<tk2dSprite>();
		if (tinted != null)
			sb.AppendFormat(" tint {0}", tinted.color);
		UISlider slider = t.GetComponent<UISlider>();
		if (slider != null)
			sb.AppendFormat(" slider {0:0.00}", slider.sliderValue);
		tk2dSpineAnimation spine = t.GetComponent<tk2dSpineAnimation>();
		// Track 0's clip is printed only when the component has a state with a clip set.
		if (spine != null && spine.state != null && spine.state.GetAnimation(0) != null)
			sb.AppendFormat(" clip \"{0}\"", spine.state.GetAnimation(0).Name);
		tk2dSpriteAnimator animator = t.GetComponent<tk2dSpriteAnimator>();
		if (animator != null && animator.CurrentClip != null)
			sb.AppendFormat(" clip \"{0}\" {1}", animator.CurrentClip.name, animator.Playing ? "playing" : "stopped");
		ParticleSystem particles = t.GetComponent<ParticleSystem>();
		if (particles != null)
			sb.Append(particles.isPlaying ? " particles playing" : " particles stopped");
		Console.WriteLine(sb.ToString());
		for (int i = 0; i < t.childCount; i++)
			Show(t.GetChild(i), depth + 1);
	}
}
