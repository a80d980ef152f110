/*
 * Shares a message together with a fresh screenshot through SocialConnector: it pauses 0.3 s
 * before the capture and 0.3 s after the share call, then runs the caller's callback.
 */
using UnityEngine;

namespace Jalrara
{
    public class ShareService : Tack.SingletonMonoBehaviour<ShareService>
    {
        CommonClasses common;
        JalraraClasses jalrara;

		void Awake() {
			common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
			jalrara = GameObject.Find("JalraraClasses").transform.GetComponent<JalraraClasses>();
		}

        public static void share(string message, System.Action callback)
        {
			Debug.Log (message);
			GameUtil.Instance.wait(0.3f, () =>
			{
                // The image path is only available inside the capture callback, so the share and
                // the final wait are nested in it.
                Tack.ScreenShotService.Instance.Take((string imagePath) => {
                    SocialConnector.Share(message, string.Empty, imagePath);
					GameUtil.Instance.wait(0.3f, () =>
					{
						callback();
					});
                });
			});
        }
    }
}
