// Stand-in for Unity's MeshFilter: holds the mesh a MeshRenderer would draw.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
					sharedMesh = new Mesh();
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}
}
