/*
 * Offers the player a reward movie. Showing the dialog calls
 * GameService.changeAvalableState(false, false), and the matching (true, false) call runs only
 * after the closing tween finishes. Pressing the movie button closes the dialog and starts the ad.
 * A successful play opens a movie gift worth 250 stars; a failed one queues a notice dialog with a
 * localized message.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ObroLin;

namespace Jalrara {
    public class MovieRewardDialog : MonoBehaviour {
        private CommonClasses common;
        private JalraraClasses jalrara;

        private Transform _container;
        private Transform _title;
        private Transform _message;
        private Transform _movie;
        private Transform _close;

        private Text _titleText;
        private Text _messageText;

        private void Awake() {
            common = GameObject.Find ("CommonClasses").transform.GetComponent<CommonClasses> ();
            jalrara = GameObject.Find ("JalraraClasses").transform.GetComponent<JalraraClasses> ();

            _container = transform.FindChild ("Container");
            _title     = _container.FindChild ("TitleText");
            _message   = _container.FindChild ("MessageText");
            // The child is looked up under this spelling, and onButtonClick matches the same name.
            _movie     = _container.FindChild ("MoviewRewardButton");
            _close     = _container.FindChild ("CloseButton");

            _titleText     = _title.GetComponent<Text> ();
            _messageText   = _message.GetComponent<Text> ();

            reset ();
        }

        public void show() {
            render ();
            _show ();
        }

        public void hide() {
            _hide ();
        }

        public void render() {
            _message.GetComponent<TextStringReplacer>().render();
        }

        public void reset() {
        }

        public void onButtonClick(GameObject buttonObj) {
            switch (buttonObj.name) {
                case "CloseButton":
                    _hide ();
                    break;
                case "MoviewRewardButton":
                    _movieReward ();
                    break;

            }
        }

        private void _movieReward() {
            // The dialog starts closing before the movie plays, so the state switch back happens
            // after the 0.3 second shrink, whatever the movie's result.
            _hide ();
            ADService.Instance.playMovie ((bool res) => {

                // res reports the play outcome: true grants the gift, false shows the failure
                // notice.
                if (res) {
                    GiftDialog.Param param = new GiftDialog.Param ();
                    param.is_retry = false;
                    param.star_value = 250;
                    param.type = GiftDialog.GIFT_TYPE.MOVIE;
                    common.ui.giftOpen (param);
                }
                else {
                    DialogManager.Param p = DialogManager.createParam ();
                    p.title = "Hmm...";
                    p.message = StringManager.Instance.get ("DIALOG_MOVIE_PLAY_FAILED", null);
                    // A single button type is given, left at the enum's default value.
                    p.buttonTypes = new DialogManager.BUTTON_TYPE[1];
                    common.dialog.add (p);
                }

            });
        }


        private void _show() {
            GameService.changeAvalableState (false, false);

            reset ();
            gameObject.SetActive (true);

            RectTransform rect = _container.GetComponent<RectTransform> ();
            // Starting from zero scale makes each opening grow in over 0.2 seconds.
            rect.localScale = Vector3.zero;
            rect.DOScale (Vector3.one, 0.2f).SetEase (Ease.Linear);
        }

        private void _hide() {
            RectTransform rect = _container.GetComponent<RectTransform> ();
            rect.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InBack).OnComplete(() => {
                reset();
                GameService.changeAvalableState (true, false);
                gameObject.SetActive (false);
            });
        }

    }
}
