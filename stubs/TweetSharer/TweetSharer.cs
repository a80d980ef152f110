// Stands in for the UnityTweetSharer plugin (namespace UnityTweetSharer): the TweetSharer
// component singleton (Instance, set in Awake) and Tweet(text, callback, url, imagePath). Nothing
// is posted: it records "tweet: <text> <url> <image>" and answers TweetResult.done at once.
using System;
using UnityEngine;

namespace UnityTweetSharer
{
	public enum TweetResult { done }

	public class TweetSharer : MonoBehaviour
	{
		public static TweetSharer Instance { get; private set; }

		void Awake() { Instance = this; }

		public void Tweet(string text, Action<TweetResult> callback, string url = null, string imagePath = null)
		{
			EngineHost.Record(("tweet: " + string.Join(" ", Array.FindAll(new[] { text, url, imagePath }, s => !string.IsNullOrEmpty(s)))).TrimEnd());
			callback?.Invoke(TweetResult.done);
		}
	}
}
