// Stand-in for Unity's Collider: a shape with world-space bounds. There is no physics.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool isEnabled = true;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		/// <summary>The shape's local box; each collider kind gives its own.</summary>
		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }

		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBox();
				Vector3 s = transform.lossyScale;
				Vector3 size = Vector3.Scale(local.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(local.center), size);
			}
		}
	}
}
