// Stand-in for NGUI's UISlider: only the members the game calls.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	/// <summary>
	/// The stored value behind sliderValue.
	/// </summary>
	public float rawValue = 1f;

	/// <summary>
	/// The slider's value, kept between 0 and 1.
	/// </summary>
	public float sliderValue
	{
		get { return rawValue; }
		set { rawValue = Mathf.Clamp01(value); }
	}
}
