/// <summary>
/// The fortune-candy popup, closed when the candymon result it launched is closed.
/// </summary>
public class FortuneWindow : PopupWindow
{
	public static FortuneWindow Self = null;

	void Awake()
	{
		Self = this;
	}
}
