// Stand-in for NGUI's UIButtonMessage: on a click, sends functionName to target (or to its own object).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	/// <summary>
	/// Receiver of the message; its own object when null.
	/// </summary>
	public GameObject target;

	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;

		GameObject receiver = (target != null) ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
