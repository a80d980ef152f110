/*
 * Shows a gift-box reward popup. show rejects a zero star value, blocks play, resets the visuals,
 * copies the caller's Param, credits the stars at once, and then animates the container and box
 * in. Only when that intro finishes do the looping wobble start and the box become tappable.
 * Tapping the box plays an opening animation, stops the wobble, and reveals the star count and the
 * retry/ok button. Buttons are routed by GameObject name through onButtonClick. Closing scales the
 * container out, then restores play and deactivates the dialog.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

namespace Jalrara {
	public class GiftDialog : MonoBehaviour {
		
		/// <summary>
		/// show copies these fields into its own instance, so the caller can reuse or change its
		/// Param without affecting an open dialog.
		/// </summary>
		public class Param {
			public int star_value;
			public bool is_retry;
			public GIFT_SIZE size;
			public GIFT_TYPE type;
		}

		public enum GIFT_SIZE {
			SMALL,
			MIDDIUM,
			LARGE,

		}
		public enum GIFT_TYPE {
			NONE,
			FREE,
			MOVIE,
			PURCHASE_BASIC,
			PURCHASE_SPECIAL,
		}

		private CommonClasses common;
		private JalraraClasses jalrara;

		private Transform _container;
		private Text _titleText;
		private Transform _retry;
		private Image _retryIcon;
		private Transform _star;
		private Transform _gift;

		private Transform _giftRibon;
		private Transform _giftTop;
		private Transform _giftUnder;
		private Transform _giftTouch;

		private Button _giftButton;

		private Text _starText;
		private ShowCountCycle _starTextCountCycle;

		private Sequence _seq1, _seq2, _seq3;

		private Param param;


		private void Awake() {
			common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
			jalrara = GameObject.Find("JalraraClasses").transform.GetComponent<JalraraClasses>();
			_container = transform.FindChild("Container");
			_titleText = _container.FindChild("Title").transform.GetComponent<Text>();
			_retry = _container.FindChild("RetryButton");
			_retryIcon = _retry.FindChild("Icon").transform.GetComponent<Image>();
			_star = _container.FindChild("GetStarResult");
			_gift = _container.FindChild("Gift");

			_giftRibon = _gift.FindChild("GiftRibon");
			_giftTop = _gift.FindChild("GiftTop");
			_giftUnder = _gift.FindChild("GiftUnder");
			_giftTouch = _gift.FindChild("GiftTouch");

			_giftButton = _gift.GetComponent<Button>();

			_starText = _star.FindChild("StarCountText").transform.GetComponent<Text>();
			_starTextCountCycle = _star.FindChild("StarCountText").transform.GetComponent<ShowCountCycle>();

			reset();
        }


		public void show(Param p) {

			// Returns before anything changes, so play availability and the visuals are left
			// untouched.
			if (p.star_value == 0) {
				Debug.LogError("star value nothing");
				return;
			}

			GameService.changeAvalableState(false);
			reset();
			param = new Param();
			param.star_value = p.star_value;
			param.is_retry = p.is_retry;
			param.type = p.type;
			param.size = p.size;
			if(param.is_retry) {
				_retryIcon.sprite = Resources.Load<Sprite>("Sprite/icon_reload");
			} else {
				_retryIcon.sprite = Resources.Load<Sprite>("Sprite/icon_ok");
			}
			switch(param.type) {
				case GIFT_TYPE.FREE:
					_titleText.text = "FREE GIFT";
					break;
				case GIFT_TYPE.NONE:
				case GIFT_TYPE.MOVIE:
					_titleText.text = "GIFT!";
					break;
				case GIFT_TYPE.PURCHASE_BASIC:
				case GIFT_TYPE.PURCHASE_SPECIAL:
					_titleText.text = "THANKS!";
					break;
			}

			// Stars are credited here, before the box is opened, so closing with CloseButton still
			// keeps them.
			common.point.gainPoint(_getStarCount());

			_show();
		}

		public void hide() {
			_hide();
		}

		/// <summary>
		/// Every tween here has duration 0, so it applies at once. The box starts at scale 0, the
		/// touch hint is invisible, and the lid, base and ribbon are offset by (100, -100). The box
		/// button stays disabled until _show's intro completes.
		/// </summary>
		public void reset() {
			_titleText.text = "INFO";
			_starText.text = "0";
			_starTextCountCycle.GetNext(0);
			_gift.DOScale(new Vector3(0, 0, 0), 0);
			_gift.GetComponent<Image>().DOFade(1f, 0);
			_giftTop.GetComponent<Image>().DOFade(1f, 0);
			_giftUnder.GetComponent<Image>().DOFade(1f, 0);
			_giftRibon.GetComponent<Image>().DOFade(1f, 0);
			_giftTouch.GetComponent<Image>().DOFade(0f, 0);

			_gift.gameObject.SetActive(true);
			_star.gameObject.SetActive(false);
			_retry.gameObject.SetActive(false);

			// ギフトの位置を定義づける
			float pop_space = 100f;
			float touch_space = -100f;
			_gift.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0);
			_giftTop.GetComponent<RectTransform>().DOAnchorPos(new Vector2(pop_space, touch_space), 0);
			_giftUnder.GetComponent<RectTransform>().DOAnchorPos(new Vector2(pop_space, touch_space), 0);
			_giftRibon.GetComponent<RectTransform>().DOAnchorPos(new Vector2(pop_space, touch_space), 0);
			_giftTop.GetComponent<RectTransform>().DOScale(new Vector3(1, 1, 1), 0);
			_giftButton.interactable = false;

		}

		public void onButtonClick(GameObject buttonObj) {
			// Cases match scene object names, so renaming a button in the scene silently disables
			// its handler.
			switch (buttonObj.name) {
				case "CloseButton": _hide(); break;
				case "Gift": _giftOpen(); break;
				case "ShareButton": StartCoroutine(_shareFromDialog()); break;
				case "NextButton": _nextOpen(); break;
				case "RetryButton":
					if (param.is_retry) {
						_retryOpen();
					} else {
						_hide();
					}
					// Posted for both the retry and the ok path, but only from this button.
					_notfyGiftOpen();
					break;
			}
		}

		private IEnumerator _shareFromDialog() {
			// Moves the dialog 1000 units off to the side so the capture taken after the wait
			// leaves it out. The share callback moves it back.
			this.transform.DOLocalMoveX(1000f, 0f);
			yield return new WaitForSeconds(0.3f); // シェアする前の描画をキャプチャするため0.3秒待つ
			ShareService.share(common.ui.getShareText(), () => {
				this.transform.DOLocalMoveX(0, 0);
			});
		}

		private void _giftOpen() {

			// Disabled at once so a second tap cannot restart the opening animation.
			_giftButton.interactable = false;

			_giftOpenAnimation(() => {
				// The wobble sequences loop forever (-1), so they must be killed before the box is
				// hidden.
				_seq1.Kill();
				_seq2.Kill();
				_seq3.Kill();
				_gift.gameObject.SetActive(false);
				_star.gameObject.SetActive(true);
				_retry.gameObject.SetActive(true);
				int value = _getStarCount();
				_starTextCountCycle.GetNext(value);
				common.particle.confettiStars(value);
				_titleText.text = "YOU GOT!";
			});
		}

		private void _giftOpenAnimation(System.Action callback) {
			_giftTouch.GetComponent<Image>().DOKill();
			_giftTouch.GetComponent<Image>().DOFade(0f, 0.3f);

			// star出す処理
			common.particle.splashStars(_getStarCount());

			// ギフトボックスパカー
			_giftTop.GetComponent<RectTransform>().DOAnchorPosY(1500f, 1f).OnComplete(()=>{
				_giftTop.GetComponent<Image>().DOFade(0f, 0f);
			});
			_giftTop.GetComponent<RectTransform>().DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.5f);
			_giftRibon.GetComponent<RectTransform>().DOAnchorPosY(1500f, 1f);
			_giftUnder.GetComponent<RectTransform>().DOAnchorPosY(-150f, 1f).SetDelay(0.1f);
			_giftUnder.GetComponent<Image>().DOFade(0f, 0.5f).SetDelay(0.3f);

			// The one-second wait matches the one-second lid and ribbon tweens, so the result
			// appears once they end.
			GameUtil.Instance.wait(1f, () => {
				callback();
			});
		}

		private int _getStarCount() {
			return param.star_value;
		}

		private void _nextOpen() {
			_star.gameObject.SetActive(false);
			_retry.gameObject.SetActive(true);
		}

		private void _retryOpen() {
			jalrara.panel.destroyPanelsStart();
			_hide();
		}

		private void _giftAnimeStart() {

			_gift.GetComponent<Image>().DOFade(0, 0);
			// The touch hint fades in and out forever. _giftOpenAnimation stops it with DOKill.
			_giftTouch.GetComponent<Image>().DOFade(1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutBack);

			// right -> left
			float rot = 1f;
			float time = 0.1f;
			_seq1 = DOTween.Sequence();
			// Each rotation yoyos twice, going to the angle and back in 0.2 seconds. Each sequence
			// is therefore about 0.4 seconds per cycle and restarts endlessly.
			_seq1.Append(_giftRibon.DORotate(new Vector3(0, 0, rot), time).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear));
			_seq1.Append(_giftRibon.DORotate(new Vector3(0, 0, rot * -1f), time).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear));
			_seq1.SetLoops(-1, LoopType.Restart);

			// right -> left
			_seq2 = DOTween.Sequence();
			_seq2.Append(_giftTop.DORotate(new Vector3(0, 0, rot * -1f), time).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear));
			_seq2.Join(_giftTop.DOLocalMoveY(3f, time).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear));
			_seq2.Append(_giftTop.DORotate(new Vector3(0, 0, rot), time).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear));
			_seq2.Join(_giftTop.DOLocalMoveY(3f, time).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear));
			_seq2.SetLoops(-1, LoopType.Restart);

			// right -> left
			_seq3 = DOTween.Sequence();
			_seq3.Append(_giftUnder.DORotate(new Vector3(0, 0, rot), time).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear));
			_seq3.Join(_giftUnder.DOLocalMoveY(3f, time).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear));
			_seq3.Append(_giftUnder.DORotate(new Vector3(0, 0, rot * -1f), time).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear));
			_seq3.Join(_giftUnder.DOLocalMoveY(3f, time).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear));
			_seq3.SetLoops(-1, LoopType.Restart);
		}

		private void _show() {
			
			this.gameObject.SetActive(true);
			RectTransform rt = _container.GetComponent<RectTransform>();
			rt.localScale = Vector3.zero;
			rt.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear);
			// The box keeps flexibleWidth 1 while the container scales in over 0.2 seconds. The
			// wait of the same length then drops it to 0 before the box itself grows.
			_gift.GetComponent<LayoutElement>().flexibleWidth = 1;
			GameUtil.Instance.wait(0.2f, ()=>{
				_gift.GetComponent<LayoutElement>().flexibleWidth = 0;
				_gift.DOScale(new Vector3(1f, 1f, 1f), 0.8f).SetEase(Ease.OutBack).OnComplete(()=>{
					_giftAnimeStart();
					// The box only becomes tappable after it is fully scaled and the wobble has
					// started.
					_giftButton.interactable = true;
				});
			});
		}
		
		private void _hide() {
			RectTransform rt = _container.GetComponent<RectTransform>();
			rt.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(()=>{
				// Play is restored only after the 0.3-second close animation finishes, not when
				// hide is called.
				GameService.changeAvalableState(true);
				this.gameObject.SetActive(false);
			});
		}


		private void _notfyGiftOpen() {
			NotificationCenter.DefaultCenter.PostNotification(this, "onGiftOpen");
		}
	}
}
