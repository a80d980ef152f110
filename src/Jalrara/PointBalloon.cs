/*
 * Shows a star-cost balloon over a hand panel. When tapped, it spends the stars to make that panel
 * wild, or opens the purchase screen if the balance is short. display fades the balloon in and
 * enables taps once the text fade finishes; an onBalloonHide notification fades a visible balloon
 * out and parks it far away. is_touchable allows one tap per display.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace Jalrara
{
    public class PointBalloon : MonoBehaviour
    {

        CommonClasses common;
        JalraraClasses jalrara;

        public Panel targetPanel;
        Image balloonImage;
        Image starIcon;
        Text pointText;

        int need_point;

        bool is_touchable;
        bool is_hidding;
        bool is_display;

        void Awake()
        {

            common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
            jalrara = GameObject.Find("JalraraClasses").transform.GetComponent<JalraraClasses>();

            NotificationCenter.DefaultCenter.AddObserver(this, "onBalloonHide");
            NotificationCenter.DefaultCenter.AddObserver(this, "onPurchaseClose");


            balloonImage = GetComponent<Image>();
            starIcon = transform.FindChild("StarIcon").GetComponent<Image>();
            pointText = transform.FindChild("PointCount").GetComponent<Text>();



            // Zero-duration fades hide the balloon, icon and text immediately, so the balloon
            // starts invisible.
            starIcon.DOFade(0, 0);
            pointText.DOFade(0, 0);
            balloonImage.DOFade(0, 0);

        }

        public void display(int point, Vector3 firstPos)
        {

            balloonImage.rectTransform.position = firstPos;


            need_point = point;
            pointText.text = need_point.ToString();

            Vector3 goalPos = new Vector3(firstPos.x, firstPos.y - 3, firstPos.z);

            balloonImage.DOFade(1, 0.1f);
            starIcon.DOFade(1, 0.1f);

            pointText.DOFade(1, 0.1f).OnComplete(() =>
            {
                is_touchable = true;
                is_display = true;
            });


        }

        public void onClickBalloon()
        {
            if (!is_touchable)
            {
                Debug.Log("タッチ不可" + targetPanel.name + is_touchable);
                return;
            }
            // Cleared before acting, so repeated taps during one display spend stars only once.
            is_touchable = false;

            if (common.point.isPointEnough(need_point))
            {
                _use();
            }
            else
            {
                _openPurchase();
            }
        }

        /// <summary>
        /// Deducts the cost first, then counts the use, turns the target panel wild and switches
        /// the star button off.
        /// </summary>
        void _use()
        {

            common.point.usePoint(need_point);
            common.pmanager.incrementUseCount();
            targetPanel.makeWild(1, true);
            common.ui.starButtonOff();
        }
        void _openPurchase()
        {
            common.ui.purchaseOpen();
        }

        void _hide()
        {
            // Guards against stacking a second fade-out while one is still running.
            if (is_hidding)
                return;
            is_hidding = true;

            starIcon.DOFade(0, 0.2f);
            pointText.DOFade(0, 0.2f);
            balloonImage.DOFade(0, 0.2f).SetDelay(0.1f).OnComplete(() =>
            {

                is_hidding = false;
                is_display = false;

                // Pending tweens on the rect are killed first, so none moves it back after it is
                // parked at the screen point of world position (1000, 1000).
                balloonImage.rectTransform.DOKill(false);
                Vector3 offScreenPos = new Vector3(1000f, 1000f, 0f);

                balloonImage.rectTransform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, offScreenPos);
            });
        }


        void onBalloonHide()
        {

            if (is_display)
            {
                _hide();
            }

        }

        /// <summary>
        /// Closing the purchase screen also switches the star button off.
        /// </summary>
        void onPurchaseClose()
        {
            common.ui.starButtonOff();
        }

    }
}
