/*
 * Fixed English words for dialog titles and on/off labels, held as compile-time constants that are
 * copied into the code that uses them.
 */
using UnityEngine;

public class CommonWords :MonoBehaviour {
	/// <summary>
	/// タイトル
	/// </summary>
	public const string Thanks = "THANKS!";
	public const string Info = "INFO";
	public const string Hint = "HINT";
	public const string Error = "ERROR";
	public const string Hmm = "Hmm...";
	public const string Wow = "WOW!";

	public const string GiftFree = "FREE GIFT";
	public const string GiftReward = "GIFT!";
	/// <summary>
	/// Same text as Thanks, but kept as its own name.
	/// </summary>
	public const string GiftPurchase = "THANKS!";

	public const string GetStars = "YOU GOT!";

	/// <summary>
	/// On/Off
	/// </summary>
	public const string On = "ON";
	public const string Off = "OFF";
}
