/*
 * Decides whether enough time has elapsed since the last quit to award a free gift.
 * checkTimeFreeGift compares the stored quit and goal times against the current time. When the
 * goal is reached, it bumps a gift counter, clears the accumulated wait and, half a second later,
 * opens a small free gift worth 100 stars through the shared UI. Otherwise it adds the elapsed
 * seconds to the stored wait total. Start must have cached the shared class holders before a gift
 * can open.
 */
using System;
using UnityEngine;

namespace Jalrara {
    public class GiftManager : MonoBehaviour {
        private CommonClasses common;
        private JalraraClasses jalrara;

        private void Start() {
            common = GameObject.Find ("CommonClasses").transform.GetComponent<CommonClasses> ();
            jalrara = GameObject.Find ("JalraraClasses").transform.GetComponent<JalraraClasses> ();
        }

        public void checkTimeFreeGift() {
            // Both stored times are required; if either is missing, nothing is granted or
            // accumulated.
            if (string.IsNullOrEmpty (SaveWrapper.getString(KeyDefine.DATETIME_APP_QUIT)) || 
                string.IsNullOrEmpty (SaveWrapper.getString(KeyDefine.DATETIME_LN_GOAL))) 
            {
                Debug.Log ("最終終了時刻がセットされていません。初回起動？");
                return;
            }

            DateTime saved_quit_datetime = Sick.TimeClass.loadDateTime (KeyDefine.DATETIME_APP_QUIT);
            DateTime ln_goal_datetime = Sick.TimeClass.loadDateTime (KeyDefine.DATETIME_LN_GOAL);
            int needed_sec = Sick.TimeClass.getPassedSeconds (ln_goal_datetime, saved_quit_datetime);
            int passed_sec = Sick.TimeClass.getPassedSeconds (saved_quit_datetime);
            // Example: needed_sec 600 with passed_sec 700 gives diff_sec -100, so the gift is
            // granted; passed_sec 200 gives 400, and the stored wait total grows by 200.
            int diff_sec = needed_sec - passed_sec;

            if (diff_sec <= 0) { // 目標時間到達
                Debug.Log ("目標秒数に到達: diff_sec: " + diff_sec);

                SaveWrapper.incrementInt (KeyDefine.NOTIFICATION_GIFT_GOT_COUNT);
                SaveWrapper.setInt (KeyDefine.TOTAL_WAIT_SEC, 0);

                GiftDialog.Param giftParams = new GiftDialog.Param();
                giftParams.type = GiftDialog.GIFT_TYPE.FREE;
                giftParams.size = GiftDialog.GIFT_SIZE.SMALL;
                giftParams.star_value = 100;

                _execGift (giftParams);
            } else {
                Debug.Log ("目標秒数までの不足秒数: diff_sec: " + diff_sec);

                int waited_sec = passed_sec + SaveWrapper.getInt (KeyDefine.TOTAL_WAIT_SEC, 0);
                SaveWrapper.setInt (KeyDefine.TOTAL_WAIT_SEC, waited_sec);
            }

        }

        private void _execGift(GiftDialog.Param giftParams) {
            GameUtil.Instance.wait(0.5f, () => {
                GiftDialog.Param p = new GiftDialog.Param ();
                p.is_retry = false;
                p.type = giftParams.type;
                p.size = giftParams.size;
                p.star_value = giftParams.star_value;
                common.ui.giftOpen (p);
            });
        }

    }
}
