/// <summary>
/// Facts of this build.
/// </summary>
public static class BuiltInfo
{
	/// <summary>
	/// Platform folder and key prefix of the patch files.
	/// </summary>
	public static string PlatformName = "Android";
}
