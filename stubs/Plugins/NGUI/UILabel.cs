// Stand-in for NGUI's UILabel: only the members the game calls.
using UnityEngine;

public class UILabel : UIWidget
{
	/// <summary>
	/// The label's text.
	/// </summary>
	public string text = string.Empty;

	/// <summary>
	/// Printed size in units of the font height, at least one unit each way: one unit per line,
	/// and per character half a unit (a full unit for Hangul and other wide characters).
	/// "ab\n가" gives (1, 2).
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = (text == null) ? new string[0] : text.Split('\n');
			float width = 0f;

			for (int i = 0; i < lines.Length; ++i)
			{
				float lineWidth = 0f;
				string line = lines[i];

				for (int c = 0; c < line.Length; ++c)
				{
					lineWidth += (line[c] >= '\u1100') ? 1f : 0.5f;
				}
				if (lineWidth > width) width = lineWidth;
			}
			return new Vector2(Mathf.Max(width, 1f), Mathf.Max(lines.Length, 1f));
		}
	}
}
