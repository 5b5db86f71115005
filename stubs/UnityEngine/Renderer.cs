// Stand-in for Unity's Renderer: whether it draws and with which materials. Nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool isEnabled = true;
		public Material[] sharedMaterials = new Material[0];

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new Material[] { value }; }
		}

		public Material material
		{
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}
}
