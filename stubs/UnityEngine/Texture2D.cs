// Stand-in for Unity's Texture2D: the image's encoded bytes and, for PNG, its size.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		internal byte[] data = new byte[0];

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public bool LoadImage(byte[] bytes)
		{
			data = bytes;
			// A PNG gives its size in the IHDR chunk, big-endian at bytes 16 and 20.
			if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
			{
				width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
				height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
			}
			return bytes.Length > 0;
		}
	}
}
