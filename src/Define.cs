/*
 * Holds the app-wide settings as mutable static strings: version, URL scheme, contact and store
 * identifiers, analytics id, config URL and the links built from them.
 */
using UnityEngine;

public class Define : MonoBehaviour {
	/// <summary>
	/// デバッグモード関連
	/// </summary>
	public static bool DEBUG_MODE = false;

	public static string BUNDLE_VERSION = "1.0.1";
	public static string URL_SCHEME = "jalrara";

	// gitから取得しなくていい情報
	public static string MAIL_ADDRESS = "support+jalrara@developer.example";
	public static string IOS_APP_ID = "YOUR_IOS_APP_ID";
	public static string AN_APP_ID = "YOUR_ANDROID_APP_ID";
	public static string TRANSFER_APP_URL = "https://download.example/jalrara";
	public static string GOOGLE_ANALYTICS_ID = "YOUR_GOOGLE_ANALYTICS_ID";
	public static string NETWORK_CONFIG_URL = "https://ssl.developer.example/jalrara/config.json";

	// gitで管理しない情報
	public static string TRANSFER_LEVELS_APP_URL = "https://download.example/levels";
	public static string LEVELS_IOS_APP_URL = "itms-apps://itunes.apple.com/app/idYOUR_LEVELS_IOS_APP_ID?mt=8";

	// gitで管理する情報
	public static string IOS_STORE_URL = "https://itunes.apple.com/jp/app/id" + IOS_APP_ID;
	public static string AN_STORE_URL = "https://play.google.com/store/apps/details?id=" + AN_APP_ID;
	public static string IOS_STORE_AUTHOR_URL = "http://appstore.com/exampledeveloper";
    public static string AN_STORE_AUTHOR_URL = "https://play.google.com/store/apps/developer?id=exampledeveloper";
	public static string SITE_URL = "http://developer.example";
	public static string TWITTER_USER_URL = "https://twitter.com/exampledeveloper/";
	/// <summary>
	/// The value is copied when the type initializes, so later changes to TRANSFER_APP_URL do not
	/// reach it.
	/// </summary>
	public static string SHARE_URL_TEXT = TRANSFER_APP_URL;

	// 定義
	public static string OS_NAME = "android";//ios ,android
	/// <summary>
	/// The active store and review links are fixed to the Android values, matching OS_NAME.
	/// </summary>
	public static string STORE_URL = AN_STORE_URL;
	public static string REVIEW_URL = AN_STORE_URL;

	// リーダーボード
	public static string LEADERBOARD_ID_BEST = string.Empty;
	public static string LEADERBOARD_ID_TOTAL = string.Empty;
}
