/*
 * Saves screenshots under persistentDataPath and reports the file path through a callback once the
 * file exists. Take captures the whole screen. TakeRect copies one screen area into a texture,
 * encodes it as PNG and writes the file itself, reporting null if the file does not appear within
 * 0.5 s. Each mode reuses one fixed file name, so a new shot replaces the last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Tack
{
	public class ScreenShotService : SingletonMonoBehaviour<ScreenShotService>
	{
		private string fileNameNormal = "screenShotNormal.png";
		private string fileNameRect = "screenShotRect.png";

		public void Take (System.Action<string> callback)
		{
			StartCoroutine (_takePicture (delegate(string path) {
				callback(path);
			}));
		}

		private IEnumerator _takePicture (System.Action<string> callback)
		{
			// CaptureScreenshot writes at the end of the frame, so the old file is deleted before
			// the new one lands, and the wait below sees only the new file.
			Application.CaptureScreenshot (fileNameNormal);
			string file_path = _getNormalScreenShotPath();

			if (true == File.Exists(file_path)) {
				File.Delete(file_path);
			}

			// In the editor the capture is saved relative to the project folder, so the wait
			// checks the bare file name there, while the callback still receives the
			// persistentDataPath path.
			yield return new WaitUntil (() => File.Exists (Application.isEditor ? fileNameNormal : file_path));
			callback (file_path);
		}

		public void TakeRect(Rect rect, System.Action<string> callback) {
			StartCoroutine(_takeRect(rect, delegate(string path) {
				Debug.Log("path:" + path);
				callback(path);
			}));
		}
		
		private IEnumerator _takeRect( Rect rect, System.Action<string> callback) {
			// キャプチャする時はこれ
			yield return new WaitForEndOfFrame();
			// 描画された表示をキャプチャー
			Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            tex.ReadPixels(rect, 0, 0);
            tex.Apply();
            byte[] pngData = tex.EncodeToPNG();
            Destroy(tex);
			string screenShotPath = _getRectScreenShotPath();

			// パスにあったやつを消しておく
			File.Delete(screenShotPath);
			// ファイルが完全に消えるまで待つ
			while (true) {
				// Waits until the old copy is gone before writing, so the existence check below
				// cannot be met by the previous file.
				if (!File.Exists(screenShotPath)) break;
				yield return null;
			}

			File.WriteAllBytes(screenShotPath, pngData);
			float timer = 0f;
			while (true) {
				if (File.Exists(screenShotPath)) {
					callback(screenShotPath); break;
				}

				timer += Time.deltaTime;
				// If the file is still missing after 0.5 s of frames, null is reported instead of
				// a path.
				if (timer > 0.5f) {
					callback(null);
					break;
				}

				yield return null;
			}
		}

		private string _getNormalScreenShotPath() {
			return Application.persistentDataPath + "/" + fileNameNormal;
		}

		private string _getRectScreenShotPath() {
			return Application.persistentDataPath + "/" + fileNameRect;
		}
	}
}
