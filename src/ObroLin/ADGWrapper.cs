/*
 * Holds iOS and Android location IDs for banner and interstitial ads as statics, with static
 * methods to set up, load and show them that callers reach without an instance.
 */
using UnityEngine;

namespace ObroLin
{
	public class ADGWrapper : MonoBehaviour
	{
		public static string IOSLocationID = "10723"; 
		public static string AndroidLocationID = "10724";

		public static string IOSInterLocationID = "18031"; 
		public static string AndroidInterLocationID = "18031";

		public static void initBanner()
		{
		}
		public static void initInterstitial()
		{
		}
		public static void showInterstitial()
		{
		}

		public static void loadInterstitial()
		{
		}
	}
}
