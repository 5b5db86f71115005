// Stand-in for Unity's Mesh: vertex data and submesh triangles, kept as given.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color32[] colors32 = new Color32[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;
		List<int[]> submeshes = new List<int[]>();

		public int subMeshCount
		{
			get { return submeshes.Count; }
			set
			{
				while (submeshes.Count < value)
					submeshes.Add(new int[0]);
				if (submeshes.Count > value)
					submeshes.RemoveRange(value, submeshes.Count - value);
			}
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			subMeshCount = Mathf.Max(subMeshCount, submesh + 1);
			submeshes[submesh] = triangles;
		}

		public int[] GetTriangles(int submesh) { return submeshes[submesh]; }

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors32 = new Color32[0];
			normals = new Vector3[0];
			submeshes.Clear();
		}

		public void MarkDynamic() { }

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices)
				b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals()
		{
			normals = new Vector3[vertices.Length];
			for (int i = 0; i < normals.Length; i++)
				normals[i] = new Vector3(0f, 0f, -1f);
		}
	}
}
