/*
 * Tracks how many times stars were spent this game and shows star-cost balloons over hand panels
 * that are not yet wild. setHandObjs has to run before displayBalloons: it scans the hand panel
 * list, remembers the non-wild panel in each hand slot and sets is_balloon_avalable when any
 * exists. displayBalloons locks input and asks the UI pool for one balloon per remembered slot,
 * and hideBalloons broadcasts onBalloonHide.
 */
using UnityEngine;

namespace Jalrara
{
    public class PointManager : MonoBehaviour
    {


        CommonClasses common;
        JalraraClasses jalrara;

        GameObject leftHandObj;
        GameObject centerHandObj;
        GameObject rightHandObj;


        bool is_balloon_avalable;

        int use_point_count;



        void Start()
        {

            common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
            jalrara = GameObject.Find("JalraraClasses").transform.GetComponent<JalraraClasses>();
        }

        public void reset()
        {
            use_point_count = 0;
        }

        /// <summary>
        /// Three uses per game, so after one use 2 remain.
        /// </summary>
        public int getRemainStarCount()
        {
            return 3 - use_point_count;
        }
        public void incrementUseCount()
        {
            use_point_count++;
        }
        /// <summary>
        /// True only while some hand panel is non-wild and fewer than three uses have happened
        /// (counts 0, 1 and 2).
        /// </summary>
        public bool isBalloonAvalable()
        {
            return is_balloon_avalable && use_point_count <= 2;
        }


        public void setHandObjs()
        {

            is_balloon_avalable = false;

            // This early return leaves the flag false but keeps the previous slot objects.
            if (!jalrara.deck.handPanelList.transform)
            {
                return;
            }

            leftHandObj = null;
            centerHandObj = null;
            rightHandObj = null;

            // A later non-wild panel in the same slot overwrites an earlier one.
            foreach (Transform pObj in jalrara.deck.handPanelList.transform)
            {
                Panel pClass = pObj.GetComponent<Panel>();
                if (pClass.param.wild_type == Panel.WILD_TYPE.NONE)
                {
                    is_balloon_avalable = true;
                    switch (pClass.param.hand_pos)
                    {
                        case Panel.HAND_POS.LEFT:
                            leftHandObj = pObj.gameObject;
                            break;
                        case Panel.HAND_POS.CENTER:
                            centerHandObj = pObj.gameObject;
                            break;
                        case Panel.HAND_POS.RIGHT:
                            rightHandObj = pObj.gameObject;
                            break;
                    }
                }
            }
        }

        public void displayBalloons()
        {
            // Input stays locked while the balloons are shown.
            GameService.changeAvalableState(false, false);
            _displayBalloon(Panel.HAND_POS.LEFT);
            _displayBalloon(Panel.HAND_POS.CENTER);
            _displayBalloon(Panel.HAND_POS.RIGHT);
        }

        void _displayBalloon(Panel.HAND_POS hand_pos)
        {
            GameObject panel_obj;

            switch (hand_pos)
            {
                case Panel.HAND_POS.LEFT:
                    panel_obj = leftHandObj;
                    break;
                case Panel.HAND_POS.CENTER:
                    panel_obj = centerHandObj;
                    break;
                case Panel.HAND_POS.RIGHT:
                    panel_obj = rightHandObj;
                    break;
                default:
                    panel_obj = null;
                    Debug.LogError("例外発生");
                    break;
            }

            // An empty slot, one whose panel is already wild, gets no balloon.
            if (panel_obj != null)
            {
                int point;

                // The price rises with each use, from 250 to 500 to 999; a fourth or later use
                // logs an error and prices at 9999.
                switch (use_point_count)
                {
                    case 0:
                        point = 250;
                        break;

                    case 1:
                        point = 500;
                        break;

                    case 2:
                        point = 999;
                        break;


                    default:
                        point = 9999;
                        Debug.LogError("例外発生");
                        break;
                }
                common.uipool.displayPointBalloons(point, jalrara.position.convertBalloonPosition(hand_pos), panel_obj);
            }

        }


        public void hideBalloons()
        {
            _hideNotification();
        }

        void _hideNotification()
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "onBalloonHide");
        }

    }
}
