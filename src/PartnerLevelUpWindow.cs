/// <summary>
/// The partner level-up popup; while it is open the book ignores clicks on its slots.
/// </summary>
public class PartnerLevelUpWindow : PopupWindow
{
	public static PartnerLevelUpWindow Self = null;

	void Awake()
	{
		Self = this;
	}
}
