/*
 * Keeps this component's object alive across scene loads.
 */
using UnityEngine;

public class MakesDontDestroyOnLoad : MonoBehaviour {


	void Awake()
	{
		DontDestroyOnLoad( gameObject );
	}
}
