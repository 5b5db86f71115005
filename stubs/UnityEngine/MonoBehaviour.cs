// Stand-in for Unity's MonoBehaviour: the base of the game's scripts. Engine sends the
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) by reflection.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
