/*
 * Holds banner and interstitial ad IDs for each platform, editable in the inspector, as
 * serializable iOS and Android string pairs that the getters return as they are.
 */
using UnityEngine;

namespace ObroLin
{
	public class ADGSetting : MonoBehaviour {

		[System.Serializable]
		public class BannerAccount
		{
			public string IOS_ID;
			public string AN_ID;
		}
		[System.Serializable]
		public class InterstitialAccount
		{
			public string IOS_ID;
			public string AN_ID;
		}
		public BannerAccount BANNER;
		public InterstitialAccount INTERSITIAL;

		public BannerAccount getBannerAccount() { return BANNER; }
		public InterstitialAccount getInterstitialAccount() { return INTERSITIAL; }
	}
}
