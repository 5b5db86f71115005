// Stand-in for Unity's Camera: an orthographic view over a viewport rectangle of the screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[System.NonSerialized] static Camera mainCamera;

		public bool orthographic = true;
		public float orthographicSize = 320f;
		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The camera tagged MainCamera, else the first enabled camera in the scene.</summary>
		public static Camera main
		{
			get
			{
				if (mainCamera != null && mainCamera.isActiveAndEnabled)
					return mainCamera;
				mainCamera = null;
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (!c.enabled)
						continue;
					if (c.tag == "MainCamera")
						return mainCamera = c;
					// Where Unity gives null when no enabled camera is tagged MainCamera, this
					// falls back to the first enabled camera.
					if (mainCamera == null)
						mainCamera = c;
				}
				return mainCamera;
			}
		}

		internal static void Forget()
		{
			mainCamera = null;
		}

		public float aspect
		{
			get { return (Screen.width * rect.width) / (Screen.height * rect.height); }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			// Always projects orthographically, even when orthographic is false, unlike Unity.
			float vx = local.x / (2f * orthographicSize * aspect) + 0.5f;
			float vy = local.y / (2f * orthographicSize) + 0.5f;
			return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, local.z);
		}
	}
}
