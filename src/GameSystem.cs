using System;
using UnityEngine;

/// <summary>
/// The boot object that lives across scenes; its Awake loads what the statics need before other
/// scripts read them.
/// </summary>
public class GameSystem : SingletonMonoBehaviour<GameSystem>
{
	/// <summary>
	/// The "NEW" badge of new partners shows while DateTime.Now is before this.
	/// </summary>
	public static DateTime newLabelLimitTime = DateTime.MinValue;

	/// <summary>
	/// Multiplier on the background scroll; 0 freezes it.
	/// </summary>
	public float masterScrollSpeed = 1.0f;

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
		tk2dSpineSkeleton.InitShaders();

		string error = SysTable.Load();
		if (!string.IsNullOrEmpty(error))
			Debug.LogError(error);
		CCShapeSet.Init();

		// The boot scene's listener; CCSound.Init finds it and keeps it.
		gameObject.AddComponent<AudioListener>();
		new GameObject("CCSound").AddComponent<CCSound>().Init();
		SysDlg.StaticInit();
	}

	void Update()
	{
		NonScaledTime.Update();
		SysDlg.UpdateSysUIRoot();
	}
}
