/*
 * Sends a tweet through TweetSharer with an optional image and turns its result into a bool: only
 * TweetResult.done gives true, and any other result gives false. Without a callback the result is
 * dropped.
 */
using UnityEngine;

using UnityTweetSharer;

namespace Tack
{
	public class ShareWrapper : MonoBehaviour
	{
		public static void share(string message, string url, System.Action<bool> callback = null)
		{
			// Passes a null image path, so only the text and link are shared.
			share(message, url, null, callback);
		}
		public static void share(string message, string url, string imagePath, System.Action<bool> callback = null)
		{
			TweetSharer.Instance.Tweet(message, (r) => {
				if (null == callback) {
					return;
				}
				if (TweetResult.done == r) {
					callback(true);
				} else {
					callback(false);
				}
			}, url, imagePath);
		}
	}
}
