/*
 * Fetches a URL with WWW from a coroutine, gives up after TIMEOUT seconds, and passes the parsed
 * JSON or the texture to a callback.
 */
using UnityEngine;
using System.Collections;

using SimpleJSON;

namespace Tack {
	public class NetworkService : SingletonMonoBehaviour<NetworkService> {

		private float TIMEOUT = 10f;

		public void downloadJson(string url, System.Action<JSONNode> callback) {
			StartCoroutine(_call(url,	delegate(WWW www) {
				// On timeout _call passes null, and the caller's callback is never invoked; a
				// request that finished with an error still counts as done and is parsed.
				if (null != www) {
					JSONNode config = JSONNode.Parse(www.text);
					callback(config);
				}
			}));
		}

		public void downloadTexture(string url, System.Action<Texture> callback) {
			StartCoroutine(_call(url,	delegate(WWW www) {
				if (null != www) {
					callback(www.texture);
				}
			}));
		}

		private IEnumerator _call(string url, System.Action<WWW> callback){

			

            WWW www = new WWW(url);
			Elapsed elapsed = new Elapsed();
			while(true) {
				// Elapsed time grows by each frame's delta; at 60 frames a second, the 10 s limit
				// is reached after about 600 frames.
				elapsed.time += Time.deltaTime;
				if (www.isDone) {
					break;
				}
				if (elapsed.time >= TIMEOUT) {
					Debug.Log("timeout");
					break;
				}
				yield return null;
			}
			if (www.isDone) {
				callback(www);
			}else{
                callback(null);
			}
		}



		private class Elapsed{
			public float time;
		}
	}
}
