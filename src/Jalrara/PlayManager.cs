/*
 * Counts play sessions in saved data and chooses what happens at the start of each play: a
 * tutorial hint, a free star gift, a rewarded movie, or simply reopening input. Start subscribes
 * to onPlayStart, and each notification turns on the next-panel hint, updates the counters and
 * then runs _checkEvent on the current pure_play_count. The saved IS_GAME_STARTED flag makes one
 * game count once, however often onPlayStart fires, and reset clears it for the next game.
 */
using UnityEngine;
using System.Collections;


namespace Jalrara
{
    public class PlayManager : MonoBehaviour
    {


        CommonClasses common;
        JalraraClasses jalrara;

        /// <summary>
        /// Static copies of the saved totals, set only when a new game is counted and then read by
        /// _checkEvent.
        /// </summary>
        public static int pure_play_count;
        public static int good_play_count;

        enum EVENT_TYPE
        {
            MOVIE_REWARD,
            FREE_GIFT,
            INFO_REVIEW,
            INFO_PURCHASE
        }



        void Awake()
        {
            common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
            jalrara = GameObject.Find("JalraraClasses").transform.GetComponent<JalraraClasses>();
        }


        void Start()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, "onPlayStart");
            // Half a second after start, a returning player (boot count above 1) who never
            // finished the first gesture tutorial is shown it again.
            GameUtil.Instance.wait(0.5f, () =>
            {

                if (GameService.boot_count <= 1)
                {
                    return;
                }

                if (!SaveWrapper.getBool(KeyDefine.IS_FIRST_GESTURE_END))
                {
                    _notfyTutorial(TutorialManager.TYPE.FIRST_HAND_GESTURE_START);
                }
            });
        }


        public void reset()
        {
            SaveWrapper.setBool(KeyDefine.IS_GAME_STARTED, false);
        }



        void onPlayStart()
        {
            common.ui.switchNextPanelHint(true);

            _incrementPlayCount();
            _checkEvent();
        }




        void _incrementPlayCount()
        {
            if (!SaveWrapper.getBool(KeyDefine.IS_GAME_STARTED, false))
            {
                SaveWrapper.incrementInt(KeyDefine.PURE_PLAY_COUNT);

                pure_play_count = SaveWrapper.getInt(KeyDefine.PURE_PLAY_COUNT, 1);
                Debug.Log(pure_play_count + "回目のピュア・プレイスタート");


                // A pass flag left by the previous game adds one good play and is consumed here,
                // so each passed game is counted once.
                if (SaveWrapper.getBool(KeyDefine.IS_PASS_SCORE_GAME, false))
                {
                    SaveWrapper.incrementInt(KeyDefine.GOOD_PLAY_COUNT);
                    SaveWrapper.setBool(KeyDefine.IS_PASS_SCORE_GAME, false);
                }

                good_play_count = SaveWrapper.getInt(KeyDefine.GOOD_PLAY_COUNT, 1);
                Debug.Log(good_play_count + "回目のグッド・プレイスタート");

                SaveWrapper.setBool(KeyDefine.IS_GAME_STARTED, true);
            }
        }


        void _checkEvent()
        {
            // Cases 1 to 10 script the first ten plays, and only case 1, case 9 and the last
            // default path re-enable input here. If this session never counted a game,
            // pure_play_count is still 0; it then lands in the default branch, where 0 % 9 == 0
            // picks the review prompt.
            switch (pure_play_count)
            {
                case 1:
                    _notfyTutorial(TutorialManager.TYPE.FIRST_HAND_GESTURE_START);
                    GameService.changeAvalableState(true, false);
                    break;

                case 2:
                    _freeGift(250);
                    break;

                case 3:

                    // Plays 3 to 5 give a 100-star gift once a nine match has been made; otherwise
                    // they repeat the connect-match hint.
                    if (SaveWrapper.getBool(KeyDefine.IS_NORMAL_MATCHED_9, false))
                    {
                        _freeGift(100);
                    }
                    else
                    {
                        _notfyTutorial(TutorialManager.TYPE.HINT_CONNECT_MATCH);
                    }

                    break;

                case 4:
                    if (SaveWrapper.getBool(KeyDefine.IS_NORMAL_MATCHED_9, false))
                    {
                        _freeGift(100);
                    }
                    else
                    {
                        _notfyTutorial(TutorialManager.TYPE.HINT_CONNECT_MATCH);
                    }

                    break;
                case 5:
                    if (SaveWrapper.getBool(KeyDefine.IS_NORMAL_MATCHED_9, false))
                    {
                        _freeGift(100);
                    }
                    else
                    {
                        _notfyTutorial(TutorialManager.TYPE.HINT_CONNECT_MATCH);
                    }
                    break;

                case 6:
                    // Play 6 offers a movie and play 7 a 50-star gift after a nine match; without
                    // one, both show the nine-match hint.
                    if (SaveWrapper.getBool(KeyDefine.IS_NORMAL_MATCHED_9, false))
                    {
                        _movieReward();
                    }
                    else
                    {
                        _notfyTutorial(TutorialManager.TYPE.HINT_NINE_MATCH);
                    }
                    break;

                case 7:
                    if (SaveWrapper.getBool(KeyDefine.IS_NORMAL_MATCHED_9, false))
                    {
                        _freeGift(50);
                    }
                    else
                    {
                        _notfyTutorial(TutorialManager.TYPE.HINT_NINE_MATCH);
                    }
                    break;

                case 8:
                    _movieReward();
                    break;
                case 9:
                    GameService.changeAvalableState(true, false);
                    break;
                case 10:
                    _movieReward();
                    break;


                // The order sets priority. Play 117 is divisible by both 9 and 13, so only the
                // review prompt shows, while play 26 shows the purchase info. Failing both, every
                // fifth good play offers a movie, and input is re-enabled only when none of these
                // apply.
                default:

                    if (pure_play_count % 9 == 0)
                    {
                        _notfyTutorial(TutorialManager.TYPE.INFO_REVIEW);
                        break;
                    }

                    if (pure_play_count % 13 == 0)
                    {
                        _notfyTutorial(TutorialManager.TYPE.INFO_PURCHASE);
                        break;
                    }

                    if (good_play_count % 5 == 0)
                    {
                        _movieReward();
                        break;
                    }

                    GameService.changeAvalableState(true, false);

                    break;

            }
        }





        void _freeGift(int star_value)
        {
            GiftDialog.Param param = new GiftDialog.Param();

            param.is_retry = false;
            param.type = GiftDialog.GIFT_TYPE.FREE;
            param.star_value = star_value;
            common.ui.giftOpen(param);


        }

        void _movieReward()
        {
            common.ui.movieRewardOpen();
        }



        /// <summary>
        /// Posts onTutorial with the tutorial type and a val of 0.
        /// </summary>
        void _notfyTutorial(TutorialManager.TYPE type)
        {
            Hashtable param = new Hashtable();
            param.Add("type", type);
            param.Add("val", 0);

            NotificationCenter.DefaultCenter.PostNotification(this, "onTutorial", param);
        }
    }
}
