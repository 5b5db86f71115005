// Stand-in for Unity's BoxCollider.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds LocalBox() { return new Bounds(center, size); }
	}
}
