/// <summary>
/// The app's bundle id and version, as the build would write them. Game.GetIsHDVersion reads the
/// id's last two letters ("hd" marks the HD build; this one is not).
/// </summary>
public static class BundleIdentifier
{
	public const string Id = "com.example.game";
	public const string Version = "1.8.157";
}
