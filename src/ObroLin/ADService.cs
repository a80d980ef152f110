/*
 * initAD selects Unity Ads for video and calls useMovie, which instantiates the first settings
 * prefab, copies its ID into UnityAdsWrapper and initializes it. playMovie then passes the play
 * result to the caller, or false if no video is ready. initAD must run first: _movieType defaults
 * to ADMOB, which playMovie has no case for, so the callback would never fire.
 */
using UnityEngine;

namespace ObroLin
{
	public class ADService : Tack.SingletonMonoBehaviour<ADService>
	{
		public enum TYPE
		{
			ADMOB,
            NEND,
            UNITY_ADS,
            ADFURIKUN,
        };

		public GameObject[] adSettingPrefabs;


		//バナー
		private GameObject bannerObject;
		private TYPE _bannerType;

		//インタースティシャル
		private GameObject interstitialObject;
		private TYPE _interstitialType;

		//ムービー
		private GameObject movieObject;
		private TYPE _movieType;


		public void initAD()
		{
			useMovie (TYPE.UNITY_ADS);
				
		}

		/// <summary>
		/// インタースティシャルを表示するか
		/// </summary>
		/// <returns></returns>
		public static bool isDisplayInterstitial()
		{
			//Removeを購入しているか、プレイ回数を満たしていない場合はfalse
			if (SaveWrapper.getBool (KeyDefine.IS_PURCHASED_REMOVE_ADS) == false) {
				//プレイ4回以上
				if (SaveWrapper.getInt (KeyDefine.PURE_PLAY_COUNT) > 3) {
					// This returns true only when ad removal was not bought and the saved play
					// count is above 3, so a count of 4 passes and 3 does not.
					return true;
				}
			}
			return false;
		}


		GameObject _getUsePrefab()
		{
			// This always uses index 0, so adSettingPrefabs needs at least one entry or this line
			// throws.
			return Instantiate (adSettingPrefabs [0]);
		}

		public void useBanner(TYPE type)
		{
		}

		public void useInterstitial(TYPE type)
		{
		}

		public void useMovie(TYPE type)
		{
			_movieType = type;
			movieObject = _getUsePrefab ();

			switch (_movieType) {
			case TYPE.UNITY_ADS:
				UnityAdsWrapper.UNITY_ADS_ID = movieObject.GetComponent<UnityAdsSetting> ().getId ();
				UnityAdsWrapper.init ();
				break;
			}
		}
		public void showBanner()
		{
			Debug.Log ("Show Banner");
			switch (_bannerType) {
				case TYPE.ADMOB:
					break;
				case TYPE.NEND:
					break;
				case TYPE.ADFURIKUN:
					break;
			}
		}

		public void showInterstitial(int per = 100)
		{
			// The integer Range excludes 101 and rolls 1 to 100, so per 30 passes on rolls 1–30
			// (about 30%), and the default of 100 always passes.
			if (UnityEngine.Random.Range(1, 101) <= per)
			{
				Debug.Log("Show Interstitial");
				switch (_interstitialType)
				{
					case TYPE.ADMOB:
						break;
					case TYPE.NEND:
						break;
					case TYPE.ADFURIKUN:
						break;
				}
			}
		}

		public void loadInterstitial()
		{
			Debug.Log ("Load Interstitial");
			switch(_interstitialType)
			{
			case TYPE.ADMOB:
				break;
			case TYPE.NEND:
				break;
			case TYPE.ADFURIKUN:
				break;
			}
		}

		public void playMovie(System.Action<bool> callback = null)
		{
			Debug.Log ("Play Movie");
			Debug.Log (_movieType);
			switch(_movieType)
			{
				case TYPE.UNITY_ADS:
				Debug.Log (UnityAdsWrapper.canPlay());
					if (UnityAdsWrapper.canPlay ()) {
					UnityAdsWrapper.play ((bool res) => {
						// A null callback is skipped; otherwise it receives the wrapper's result
						// unchanged.
						callback?.Invoke(res);
					});
					} else {
					callback?.Invoke(false);
					}
					break;
			}
		}
	}
}
