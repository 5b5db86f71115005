// Stand-in for Unity's CapsuleCollider: direction 0, 1 or 2 is the axis (x, y or z) of its height.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override Bounds LocalBox()
		{
			Vector3 size = Vector3.one * (radius * 2f);
			size[direction] = Mathf.Max(height, radius * 2f);
			return new Bounds(center, size);
		}
	}
}
