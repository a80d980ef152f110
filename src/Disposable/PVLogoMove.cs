/*
 * Plays an animated logo intro and then loads the main scene, but only while the saved boot count
 * is zero. Start finds the sound manager and six logo sprites by name, then runs exec. exec runs
 * three phases over the sprites, each started as its own coroutine. _a fades each sprite in with a
 * scale pop, _b bounces each one up and back, and _c fades all six out together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Jalrara;

namespace Disposable
{
	public class PVLogoMove : MonoBehaviour
	{
		private Transform logo_spell01;
		private Transform logo_spell02;
		private Transform logo_spell03;
		private Transform logo_spell04;
		private Transform logo_spell05;
		private Transform logo_spell06;
		private SoundManager sound;
		
		void Awake ()
		{
			// Any non-zero saved boot count skips the intro and goes straight to the main scene.
			if (SaveWrapper.getInt(KeyDefine.BOOT_COUNT, 0) != 0)
      {
				_toMainScene ();
			}
		}

		void Start ()
		{
			sound = GameObject.Find ("SoundManager").transform.GetComponent<SoundManager> ();

			logo_spell01 = GameObject.Find ("logo_spell01").transform;
			logo_spell02 = GameObject.Find ("logo_spell02").transform;
			logo_spell03 = GameObject.Find ("logo_spell03").transform;
			logo_spell04 = GameObject.Find ("logo_spell04").transform;
			logo_spell05 = GameObject.Find ("logo_spell05").transform;
			logo_spell06 = GameObject.Find ("logo_spell06").transform;
			StartCoroutine (exec());
		}

    private IEnumerator exec()
    {
      float wait01 = 0.15f;
      float wait02 = 0.1f;
      
      // Phase one starts each sprite 0.15 s after the one before it, so the sixth starts 0.75 s
      // after the first. The trailing 0.15 s plus the 1 s pause lets its 0.4 s pop finish.
      yield return new WaitForSeconds (1.0f);
      StartCoroutine (_a(logo_spell01));
      yield return new WaitForSeconds (wait01);
      StartCoroutine (_a(logo_spell02));
      yield return new WaitForSeconds (wait01);
      StartCoroutine (_a(logo_spell03));
      yield return new WaitForSeconds (wait01);
      StartCoroutine (_a(logo_spell04));
      yield return new WaitForSeconds (wait01);
      StartCoroutine (_a(logo_spell05));
      yield return new WaitForSeconds (wait01);
      StartCoroutine (_a(logo_spell06));
      yield return new WaitForSeconds (wait01);
      
      yield return new WaitForSeconds (1.0f);
      // Phase two starts the bounces 0.1 s apart, and the sound plays once, right after the first
      // bounce begins.
      StartCoroutine (_b(logo_spell01));
      yield return new WaitForSeconds (wait02);
      sound.play ("collect_item_14");
      StartCoroutine (_b(logo_spell02));
      yield return new WaitForSeconds (wait02);
      StartCoroutine (_b(logo_spell03));
      yield return new WaitForSeconds (wait02);
      StartCoroutine (_b(logo_spell04));
      yield return new WaitForSeconds (wait02);
      StartCoroutine (_b(logo_spell05));
      yield return new WaitForSeconds (wait02);
      StartCoroutine (_b(logo_spell06));
      yield return new WaitForSeconds (wait02);
      yield return new WaitForSeconds (0.5f);
      
      // The 0.5 s wait matches the fade length in _c, so the scene loads just as the sprites
      // become invisible.
      StartCoroutine (_c(logo_spell01));
      StartCoroutine (_c(logo_spell02));
      StartCoroutine (_c(logo_spell03));
      StartCoroutine (_c(logo_spell04));
      StartCoroutine (_c(logo_spell05));
      StartCoroutine (_c(logo_spell06));
      yield return new WaitForSeconds (0.5f);
      _toMainScene ();
    }

		private void _toMainScene ()
		{
			SceneManager.LoadScene ("main");
		}
		
		private IEnumerator _a (Transform t)
		{
			float min = 0.7f;
			float max = 0.8f;
			float wait01 = 0.2f;
			float wait02 = 0.01f;

			sound.matching ();
			// The sprite fades to full alpha while growing to 0.8 with overshoot. After 0.2 s it
			// shrinks back to 0.7.
			t.GetComponent<SpriteRenderer> ().DOFade (1.0f, wait01);
			t.DOScale (new Vector3 (max, max, max), wait01).SetEase(Ease.OutBack);
			yield return new WaitForSeconds (wait01);
			t.DOScale (new Vector3 (min, min, min), 0.2f).SetEase(Ease.OutBack);
			yield return null;
		}

		private IEnumerator _b (Transform t)
		{
			float wait01 = 0.2f;
			float wait02 = 0.01f;

			t.DOMoveY (t.position.y + 0.1f, wait01).SetEase(Ease.OutBack);
			yield return new WaitForSeconds (wait01);
			// Position is read again after the 0.2 s up tween has ended, so this returns the
			// sprite to its starting height.
			t.DOMoveY (t.position.y - 0.1f, wait01).SetEase(Ease.OutBack);
			yield return null;
		}

		private IEnumerator _c (Transform t)
		{
			float wait01 = 0.5f;
			t.GetComponent<SpriteRenderer> ().DOFade (0.0f, wait01);
			yield return null;
		}
	}
}
