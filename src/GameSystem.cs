using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The boot object that lives across scenes; its Awake loads what the statics need before other
/// scripts read them.
/// </summary>
public class GameSystem : SingletonMonoBehaviour<GameSystem>
{
	/// <summary>
	/// The "NEW" badge of new partners shows while DateTime.Now is before this; the boot reads it from
	/// Resources/Data/NewLabelLimitTime.txt, a yyyy-MM-dd date.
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
		newLabelLimitTime = DateTime.Parse(Helper.LoadTextAsset("Data/NewLabelLimitTime").ReadLine(), CultureInfo.InvariantCulture);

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
