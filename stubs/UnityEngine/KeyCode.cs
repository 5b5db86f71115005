// Stand-in for Unity's KeyCode: the keys the game reads.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Mouse0 = 323
	}
}
