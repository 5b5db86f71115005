using UnityEngine;

/// <summary>
/// Base of a component with one live instance: Awake makes this component the Instance.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance { get; private set; }

	/// <summary>
	/// True while an instance is awake and not destroyed; never creates one.
	/// </summary>
	public static bool DoesInstanceExist()
	{
		return Instance != null;
	}

	protected virtual void Awake()
	{
		Instance = this as T;
	}
}
