/// <summary>
/// Ad settings. showad1 is the interstitial and showad2 the banner, 1 for on.
/// </summary>
public static class OnlineOptions
{
	public static string interstitialsetup = "admob,ironsource";

	public static int showad1 = 1;

	public static int showad2 = 1;

	public static int numminutesad1 = 3;
}
