/*
 * Lets the player pick a display language from a popup. Each language button's object name is also
 * the language code passed to _setLang. _setLang stores the code, reloads strings, re-renders the
 * shared UI and closes the popup with the same scale tween used for opening.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Jalrara {
    public class LanguageDialog : MonoBehaviour {
        private CommonClasses common;

        private Transform _container;

        private void Awake() {
            common = GameObject.Find ("CommonClasses").transform.GetComponent<CommonClasses> ();
            _container = transform.FindChild ("Container");
        }

        public void show() {
            _show ();
        }

        public void hide() {
            _hide ();
        }

        public void onButtonClick(GameObject buttonObj) {
            // The case labels double as the saved codes, so a new language needs a button whose
            // name equals its code.
            switch (buttonObj.name) {
                case "CloseButton":
                    _hide ();
                    break;

                case "ja":
                    _setLang ("ja");
                    break;

                case "en":
                    _setLang ("en");
                    break;

                case "zh_Hans":
                    _setLang ("zh_Hans");
                    break;

                case "zh_Hant":
                    _setLang ("zh_Hant");
                    break;

                case "kr":
                    _setLang ("kr");
                    break;

                case "de":
                    _setLang ("de");
                    break;

            }
        }

        private void _setLang(string lang = "") {
            // An empty code, which is the default argument, is ignored and leaves the popup open.
            if (lang == string.Empty) {
                return;
            }

            // Saving comes first, then the string reload and the UI redraw, then the close.
            SaveWrapper.setString (KeyDefine.SELECTED_LANG, lang);
            StringManager.refreshLang ();
            common.ui.render ();
            _hide ();
        }


        private void _show() {
            gameObject.SetActive (true);

            RectTransform rect = _container.GetComponent<RectTransform> ();
            rect.localScale = Vector3.zero;
            rect.DOScale (Vector3.one, 0.2f).SetEase (Ease.Linear);
        }

        private void _hide() {
            RectTransform rect = _container.GetComponent<RectTransform> ();
            // Disabling waits for the end of the 0.3 second shrink so the animation stays visible.
            rect.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InBack).OnComplete(() => {
                gameObject.SetActive (false);
            });
        }

    }
}
