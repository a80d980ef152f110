/*
 * The shop view: one button a product (premium, a basic and a special star pack) and CloseButton.
 * Premium removes ads and shows the next panel; a star pack is handed out through the gift view.
 * Closing posts onPurchaseClose.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Jalrara {
    public class PurchaseDialog : MonoBehaviour {
        /// <summary>
        /// These star counts are filled into the pack labels, checked against the cap by
        /// canPurchase and passed on to the gift view.
        /// </summary>
        public static readonly int STARS_BASIC_VALUE = 1000;
        public static readonly int STARS_SPECIAL_VALUE = 3000;

        private CommonClasses common;
        private Transform _container;

        /// <summary>
        /// Looks up CommonClasses by name, so that object must exist when this view wakes. Every
        /// button lookup and scale tween goes through the cached Container.
        /// </summary>
        private void Awake() {
            common = GameObject.Find ("CommonClasses").transform.GetComponent<CommonClasses> ();
            _container = transform.FindChild ("Container");
        }

        public void show() {
            render ();
            _show ();
        }

        /// <summary>
        /// Only buttons whose product is in the store's list get relabelled. While that list is
        /// empty, getList asks the store again and the labels keep their earlier text. Ids other
        /// than the three are ignored.
        /// </summary>
        public void render() {
            foreach (var product in common.purchase.getList ()) {
                if (product.id == PurchaseManager.PREMIUM) {
                    _setLabel ("PremiumButton", StringManager.Instance.get ("PURCHASE_PREMIUM"), product.price);
                } else if (product.id == PurchaseManager.STARS_BASIC) {
                    _setLabel ("BasicButton", StringManager.Instance.get ("PURCHASE_BASIC", STARS_BASIC_VALUE.ToString ()), product.price);
                } else if (product.id == PurchaseManager.STARS_SPECIAL) {
                    _setLabel ("SpecialButton", StringManager.Instance.get ("PURCHASE_SPECIAL", STARS_SPECIAL_VALUE.ToString ()), product.price);
                }
            }
        }

        private void _setLabel(string button_name, string title, string price) {
            // The label is the localised title, a space, then the store's price string, set on the
            // button's child named Text.
            _container.FindChild (button_name + "/Text").GetComponent<Text> ().text = title + " " + price;
        }

        /// <summary>
        /// Dispatches on the clicked object's name, so button objects must keep these names. Any
        /// other name does nothing.
        /// </summary>
        public void onButtonClick(GameObject buttonObj) {
            switch (buttonObj.name) {
                case "CloseButton":
                    _hide ();
                    break;

                case "PremiumButton":
                    // If payment fails, the shop stays open and a failure message is queued. If it
                    // succeeds, the shop starts closing before ads are removed and the thanks
                    // message is queued.
                    common.purchase.purchase (PurchaseManager.PREMIUM, (bool is_paid) => {
                        if (!is_paid) {
                            _showMessage ("Hmm...", "DIALOG_PURCHASE_FAILED");
                            return;
                        }
                        _hide ();
                        common.ui.removeAdsPurchased ();
                        _showMessage ("THANKS!", "DIALOG_PURCHASE_PREMIUM01");
                    });
                    break;

                case "BasicButton":
                    _purchaseStars (PurchaseManager.STARS_BASIC, STARS_BASIC_VALUE, GiftDialog.GIFT_TYPE.PURCHASE_BASIC);
                    break;

                case "SpecialButton":
                    _purchaseStars (PurchaseManager.STARS_SPECIAL, STARS_SPECIAL_VALUE, GiftDialog.GIFT_TYPE.PURCHASE_SPECIAL);
                    break;
            }
        }

        private void _purchaseStars(string id, int star_value, GiftDialog.GIFT_TYPE type) {
            // 上限を超えるなら買わせない
            if (!common.point.canPurchase (star_value)) {
                _showMessage ("Hmm...", "DIALOG_PURCHASE_LIMIT");
                return;
            }
            common.purchase.purchase (id, (bool is_paid) => {
                if (!is_paid) {
                    _showMessage ("Hmm...", "DIALOG_PURCHASE_FAILED");
                    return;
                }
                _hide ();
                // The stars are handed out by the gift view opened here, not by this class: a
                // large gift, not a retry, carrying the pack's star count.
                GiftDialog.Param param = new GiftDialog.Param ();
                param.is_retry = false;
                param.star_value = star_value;
                param.type = type;
                param.size = GiftDialog.GIFT_SIZE.LARGE;
                common.ui.giftOpen (param);
            });
        }

        /// <summary>
        /// Messages go through the DialogManager queue, so they appear after any dialog already
        /// open, each with the default single OK button.
        /// </summary>
        private void _showMessage(string title, string key) {
            DialogManager.Param p = DialogManager.createParam ();
            p.title = title;
            p.message = StringManager.Instance.get (key);
            common.dialog.add (p);
        }

        private void _show() {
            gameObject.SetActive (true);

            RectTransform rect = _container.GetComponent<RectTransform> ();
            rect.localScale = Vector3.zero;
            rect.DOScale (Vector3.one, 0.2f).SetEase (Ease.Linear);
        }

        /// <summary>
        /// The view is deactivated and onPurchaseClose is posted only when the 0.3 s InBack shrink
        /// finishes, so listeners hear of the close after the view is gone.
        /// </summary>
        private void _hide() {
            RectTransform rect = _container.GetComponent<RectTransform> ();
            rect.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InBack).OnComplete(() => {
                gameObject.SetActive (false);
                NotificationCenter.DefaultCenter.PostNotification (this, "onPurchaseClose");
            });
        }
    }
}
