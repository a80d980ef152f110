/*
 * Shared colour palette: each entry is built once, when the class is first used, by passing a hex
 * RGB integer to ColorUtils.ToRGB. The fields are static but not readonly, so assigning one
 * recolours every later user, such as DialogUI's buttons, which take GREEN and GRAY.
 */
using UnityEngine;

public class Pallete : MonoBehaviour{

	// Danger
	public static Color RED = ColorUtils.ToRGB(0xC0392B);
	// Calm
	public static Color BLUE = ColorUtils.ToRGB(0x3399CC);
	// Excite
	public static Color YELLOW = ColorUtils.ToRGB(0xF1C40E);
	// Beautiful
	public static Color LIGHTGRAY = ColorUtils.ToRGB(0xEEEEEE);
	public static Color LIGHTGRAY02 = ColorUtils.ToRGB(0xCCCCCC);
	// Satisfaction
	public static Color GRAY = ColorUtils.ToRGB(0xB9D0CD);
	// Frame
	public static Color DARKGRAY = ColorUtils.ToRGB(0x333333);
	// Elegant
	public static Color WHITE = ColorUtils.ToRGB(0xFFFFFF);
	// Comfort
	public static Color GREEN = ColorUtils.ToRGB(0x48C254);
	// Sublime
	public static Color BEIGE = ColorUtils.ToRGB(0xFFCC99);
	// Sub
    public static Color FOUNDATION_DENT = ColorUtils.ToRGB(0xC6DFDC);
	// Multi Color
	public static Color MULTI_DENT = ColorUtils.ToRGB(0x333333);

	/*
		for Result
	*/
	// Facebook
	public static Color FACEBOOK = ColorUtils.ToRGB(0x3b5998);
	// Twitter
	public static Color TWITTER = ColorUtils.ToRGB(0x1da1f2);
	// Twitch
	public static Color TWITCH= ColorUtils.ToRGB(0x6441A4);
	// Google+
	public static Color GOOGLE_PLUS = ColorUtils.ToRGB(0xdb4437);
    // はてな
    public static Color HATENA = ColorUtils.ToRGB(0x008FDE);
	// LINE
	public static Color LINE = ColorUtils.ToRGB(0x1DCD00);
	// Pixiv
	public static Color PIXIV= ColorUtils.ToRGB(0x0088B9);
    // Pinterest
    public static Color PINTEREST = ColorUtils.ToRGB(0xCC1F27);
    // Tumblr
    public static Color TUMBLR = ColorUtils.ToRGB(0x36465D);
	// mixi
    public static Color MIXI= ColorUtils.ToRGB(0xE0C074);
	// YouTube
	public static Color YOUTUBE= ColorUtils.ToRGB(0xE62117);
	// DRIBBBLE
	public static Color DRIBBBLE= ColorUtils.ToRGB(0xea4c89);
}
