/*
 * Plays an animated logo intro and then loads the main scene, but only while the saved boot count
 * is zero. Start finds the sound manager and six logo sprites by name, then runs exec. exec runs
 * three phases over the sprites, each started as its own coroutine. _popIn fades each sprite in with a
 * scale pop, _bounce bounces each one up and back, and _fadeOut fades all six out together.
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
      float pop_interval = 0.15f;
      float bounce_interval = 0.1f;
      
      // Phase one starts each sprite 0.15 s after the one before it, so the sixth starts 0.75 s
      // after the first. The trailing 0.15 s plus the 1 s pause lets its 0.4 s pop finish.
      yield return new WaitForSeconds (1.0f);
      StartCoroutine (_popIn(logo_spell01));
      yield return new WaitForSeconds (pop_interval);
      StartCoroutine (_popIn(logo_spell02));
      yield return new WaitForSeconds (pop_interval);
      StartCoroutine (_popIn(logo_spell03));
      yield return new WaitForSeconds (pop_interval);
      StartCoroutine (_popIn(logo_spell04));
      yield return new WaitForSeconds (pop_interval);
      StartCoroutine (_popIn(logo_spell05));
      yield return new WaitForSeconds (pop_interval);
      StartCoroutine (_popIn(logo_spell06));
      yield return new WaitForSeconds (pop_interval);
      
      yield return new WaitForSeconds (1.0f);
      // Phase two starts the bounces 0.1 s apart, and the sound plays once, right after the first
      // bounce begins.
      StartCoroutine (_bounce(logo_spell01));
      yield return new WaitForSeconds (bounce_interval);
      sound.play ("collect_item_14");
      StartCoroutine (_bounce(logo_spell02));
      yield return new WaitForSeconds (bounce_interval);
      StartCoroutine (_bounce(logo_spell03));
      yield return new WaitForSeconds (bounce_interval);
      StartCoroutine (_bounce(logo_spell04));
      yield return new WaitForSeconds (bounce_interval);
      StartCoroutine (_bounce(logo_spell05));
      yield return new WaitForSeconds (bounce_interval);
      StartCoroutine (_bounce(logo_spell06));
      yield return new WaitForSeconds (bounce_interval);
      yield return new WaitForSeconds (0.5f);
      
      // The 0.5 s wait matches the fade length in _fadeOut, so the scene loads just as the sprites
      // become invisible.
      StartCoroutine (_fadeOut(logo_spell01));
      StartCoroutine (_fadeOut(logo_spell02));
      StartCoroutine (_fadeOut(logo_spell03));
      StartCoroutine (_fadeOut(logo_spell04));
      StartCoroutine (_fadeOut(logo_spell05));
      StartCoroutine (_fadeOut(logo_spell06));
      yield return new WaitForSeconds (0.5f);
      _toMainScene ();
    }

		private void _toMainScene ()
		{
			SceneManager.LoadScene ("main");
		}
		
		private IEnumerator _popIn (Transform t)
		{
			float min = 0.7f;
			float max = 0.8f;
			float duration = 0.2f;

			sound.matching ();
			// The sprite fades to full alpha while growing to 0.8 with overshoot. After 0.2 s it
			// shrinks back to 0.7.
			t.GetComponent<SpriteRenderer> ().DOFade (1.0f, duration);
			t.DOScale (new Vector3 (max, max, max), duration).SetEase(Ease.OutBack);
			yield return new WaitForSeconds (duration);
			t.DOScale (new Vector3 (min, min, min), 0.2f).SetEase(Ease.OutBack);
			yield return null;
		}

		private IEnumerator _bounce (Transform t)
		{
			float duration = 0.2f;

			t.DOMoveY (t.position.y + 0.1f, duration).SetEase(Ease.OutBack);
			yield return new WaitForSeconds (duration);
			// Position is read again after the 0.2 s up tween has ended, so this returns the
			// sprite to its starting height.
			t.DOMoveY (t.position.y - 0.1f, duration).SetEase(Ease.OutBack);
			yield return null;
		}

		private IEnumerator _fadeOut (Transform t)
		{
			float duration = 0.5f;
			t.GetComponent<SpriteRenderer> ().DOFade (0.0f, duration);
			yield return null;
		}
	}
}
