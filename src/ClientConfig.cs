/*
 * Client-wide constants: a 1280 by 1024 reference resolution, a number format string, and sprite
 * names for player status icons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClientConfig {

	// common
	public const float ResolutionW = 1280;
	public const float ResolutionH = 1024;
	
	public const string CommonFormatNum = "n0"; // EN 1,000 / KR 1,000

	// common sprite name
	public static string PlayerNormal = "In_Common";
	public static string PlayerVIP = "In_VIP";
	public static string PlayerVIPSupport = "In_Supporter";
	public static string PlayerDisable = "In_Ban";

	/// <summary>
	/// The array takes the four names when the type is initialized, so assigning a new name to one
	/// of the fields later does not change this array.
	/// </summary>
	public static string[] PlayerList =
	{
		PlayerNormal,
		PlayerVIP,
		PlayerVIPSupport,
		PlayerDisable
	};
}
