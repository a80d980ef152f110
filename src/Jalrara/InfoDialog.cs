/*
 * Runs an information dialog whose buttons open store, website and social links or start a mail
 * claim. show refreshes the localized labels and pops the container in. hide shrinks it and
 * deactivates the object once the tween ends. Clicks are dispatched on the clicked object's name,
 * so the case labels must match the names in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Jalrara {
    public class InfoDialog : MonoBehaviour {
        private Transform _container;
        private Transform _apps;
        private Transform _site;
        private Transform _twitter;

        private void Awake() {
            // Children are found by path once; renaming them in the hierarchy leaves these fields
            // null and breaks render.
            _container = transform.FindChild ("Container");
            _apps = _container.FindChild ("AppsButton/Text");
            _site = _container.FindChild ("WebsiteButton/Text");
            _twitter = _container.FindChild ("TwitterButton/Text");
        }

        public void show() {
            render ();
            _show ();
        }

        public void hide() {
            _hide ();
        }

        public void render() {
            _apps.GetComponent<TextStringReplacer>().render();
            _site.GetComponent<TextStringReplacer>().render();
        }

        public void onButtonClick(GameObject buttonObj) {
            switch (buttonObj.name) {
                case "CloseButton":
                    _hide ();
                    break;

                case "AppsButton":
                    // Android devices go to the Android store page; every other platform goes to
                    // the iOS one.
                    if (GameUtil.isAndroid()) {
                        Application.OpenURL(Define.AN_STORE_AUTHOR_URL);
                    } else {
                        Application.OpenURL (Define.IOS_STORE_AUTHOR_URL);
                    }
                    break;

                case "WebsiteButton":
                    Application.OpenURL(Define.SITE_URL);
                    break;

                case "TwitterButton":
                    Application.OpenURL(Define.TWITTER_USER_URL);
                    break;

                case "MailButton":
                    Sick.MailService.Instance.claim (StringManager.Instance.get("WORD_CLAIM", null));
                    break;
            }
        }

        private void _show() {
            gameObject.SetActive (true);

            RectTransform rect = _container.GetComponent<RectTransform> ();
            // Scale is reset to zero before tweening, so each opening grows from nothing over 0.2
            // seconds.
            rect.localScale = Vector3.zero;
            rect.DOScale (Vector3.one, 0.2f).SetEase (Ease.Linear);
        }

        private void _hide() {
            RectTransform rect = _container.GetComponent<RectTransform> ();
            // The object stays active until the 0.3 second shrink finishes, and only then is
            // disabled.
            rect.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InBack).OnComplete(() => {
                gameObject.SetActive (false);
            });
        }

    }
}
