/// <summary>
/// Store target, GooglePlay unless changed; Globals.IsPcBuild counts MacAppStore and
/// WindowsUniversal as PC.
/// </summary>
public class NorvitiaPlatform
{
	public enum PlatformType
	{
		GooglePlay,
		Amazon,
		AppleAppStore,
		MacAppStore,
		WindowsUniversal
	}

	public static PlatformType platformType = PlatformType.GooglePlay;
}
