/*
 * Shared game-wide values: shop unlock costs, VIP price text and reward multiplier, the screen
 * aspect-ratio limit, and external link strings.
 */
using UnityEngine;

public static class Constants {
	public static int SHP_ADS_COUNT_FOR_UNLOCK = 2;
	public static int SHP_MONEY_FOR_RANDOM_UNLOCK = 1000;
	public static string VIP_DEFAULT_PRICE = "$5.99";

	/// <summary>
	/// GameManager multiplies the level gem reward by this for VIP players.
	/// </summary>
	public static int VIP_LEVEL_UP_REWARD_COEF = 3;

	public static float SCREEN_ASPECT_RATIO_LIMIT = 1.88f;

	public static string INSTAGRAM_URL = "https://www.instagram.com/belvotecgames/";

	public static string PRIVACY_POLICY_URL = "http://belvotec.com/terms/privacypolicy.html";
	public static string SUBSCRIPTION_TERMS_URL = "http://belvotec.com/terms/bf3/bf3_sub.html";
}
