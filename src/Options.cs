/// <summary>
/// Player settings, written into the save JSON and replaced wholesale on load. An empty language
/// takes the UI culture's two-letter code, background names a BackgroundItem, and cardFrontSet
/// picks the CardFront sprites.
/// </summary>
public class Options
{
	// Paid to remove the ads; set only by NorvitiaIapSystem.
	public bool kulKar;
	public string language = string.Empty;
	public bool firstLaunch = true;
	public bool hasAskedRate;
	public string shownUpdateMessage = string.Empty;
	public int lastPlayedDate;
	public int daysPlayed;
	public int androidWeeklyNotificationId = -1;
	public int androidWeeklyNotificationId10 = -1;
	public int androidWeeklyNotificationId14 = -1;
	public bool notifications = true;
	public bool showTimeMoves = true;
	// 0: off.
	public int scoring = 1;
	public int cardFrontSet = 1;
	public string background = "ScBackground-01";
	public bool useSounds = true;
}
