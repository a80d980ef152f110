/*
 * Keeps the player's current, total and best scores in static fields, clamps each to 0..999999999,
 * saves them through SaveWrapper, and posts "onScoreChange" and "onTutorial" after each change.
 * Start waits 0.1 s, then init restores all three scores from saved keys. During play, gainScore
 * adds points to total and current, and raises best as soon as current passes it. A stored
 * per-game flag makes the UI punch fire once, until reset or updateBestScore clears the flag.
 * calcScore turns a merge's level and match count into points; getScoreRank, getScoreLevel and
 * isPassScore turn a score into a rank label, a level from 1 to 6 and a pass check.
 */
using UnityEngine;
using System.Collections;

namespace Jalrara
{
    public class ScoreModel : Tack.SingletonMonoBehaviour<ScoreModel>
    {
        /// <summary>
        /// Bounds for every setter and for calcScore; Mathf.Min and then Mathf.Max pin each value
        /// into this range.
        /// </summary>
        public readonly int MIN_VAL = 0;
        public readonly int MAX_VAL = 999999999;
        /// <summary>
        /// Static, so every reader sees the same values whichever instance it holds; init
        /// overwrites them from saved data.
        /// </summary>
        public static int current_score = 0;
        public static int total_score;
        public static int best_score;

        CommonClasses common;

        public ScoreModel() { }

        void Start()
        {
            // Used only for common.ui.scorePunch, when a game first beats the best score.
            common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();

			// Deferred by 0.1 s; until init runs, the statics keep whatever values they already
			// hold.
			GameUtil.Instance.wait(0.1f, () =>
			{
				init();
			});
        }

        public void init()
        {
            // Restores from LAST_CURRENT_SCORE, the key that save writes, not from CURRENT_SCORE,
            // which gainScore writes; setCurrentScore does not write the value back.
            setCurrentScore(SaveWrapper.getInt(KeyDefine.LAST_CURRENT_SCORE, 0));
            total_score = SaveWrapper.getInt(KeyDefine.TOTAL_SCORE, 0);
            best_score = SaveWrapper.getInt(KeyDefine.BEST_SCORE, 0);

            _scoreNotification();
        }

        public void reset()
        {
            current_score = 0;
            // Clearing the flag lets the next game that passes the best score trigger scorePunch
            // again.
            SaveWrapper.setBool(KeyDefine.IS_BEST_SCORE_GAME, false);
            
            _scoreNotification();
        }

        public void save(GameService.BOOT boot)
        {
            // An INIT boot stores 0, so a later init restores an empty score; any other boot
            // stores the score in progress.
            if (boot == GameService.BOOT.INIT)
            {
                SaveWrapper.setInt(KeyDefine.LAST_CURRENT_SCORE, 0);
            }
            else
            {
                SaveWrapper.setInt(KeyDefine.LAST_CURRENT_SCORE, current_score);
            }
        }

        public void gainScore(int score)
        {
            _attachCurrentScore(score);
        }

        void _attachCurrentScore(int val)
        {
            // Total rises by the same amount first; it posts its own notifications, so one gain
            // posts several.
            attachTotalScore(val);

            int temp = current_score + val;

            // Clamped after adding: 999999990 + 50 gives 999999999, and a negative val can lower
            // the score but not below 0.
            temp = Mathf.Min(temp, MAX_VAL);
            temp = Mathf.Max(temp, MIN_VAL);

            current_score = temp;

            SaveWrapper.setInt(KeyDefine.CURRENT_SCORE, current_score);

            // Best follows current live during a game. The flag is read from storage, so the punch
            // runs on the first gain that passes best and not again until reset or updateBestScore
            // clears it.
            if (current_score > best_score)
            {
                if (SaveWrapper.getBool(KeyDefine.IS_BEST_SCORE_GAME, false) == false)
                {
                    SaveWrapper.setBool(KeyDefine.IS_BEST_SCORE_GAME, true);

                    common.ui.scorePunch();
                }

                best_score = current_score;
                setBestScore(best_score);
            }

            _scoreNotification();
        }

        public int calcScore(int level, int match_count)
        {
            // Example: level 2 and match_count 4 give coef 1.5 × 3 = 4.5, then (int)(4 × 2 × 4.5)
            // = 36, times 10 = 360.
            float coef = _getCoef(level, match_count);

            int score = (int)(match_count * (level * coef));

            score *= 10;

            score = Mathf.Min(score, MAX_VAL);
            score = Mathf.Max(score, MIN_VAL);

            return score;
        }

        float _getCoef(int level, int match_count)
        {
            // Indexed by match_count − 1, so only match_count 1 to 9 fits this table.
            float[] coef_list = new float[9] { 1.0f, 1.0f, 1.0f, 1.5f, 2.5f, 4f, 6f, 9f, 15 };

            float coef = coef_list[match_count - 1];

            // Runs level − 1 times: level 1 keeps the base value and level 3 multiplies it by 9.
            for (int i = 1; level > i; i++)
            {
                coef *= 3f;
            }

            return coef;
        }

        public void attachTotalScore(int val)
        {
            int temp = total_score + val;

            temp = Mathf.Min(temp, MAX_VAL);
            temp = Mathf.Max(temp, MIN_VAL);

            total_score = temp;

            SaveWrapper.setInt(KeyDefine.TOTAL_SCORE, total_score);

            _scoreNotification();
        }

        bool _isBestScoreUpdateTickerShowable(int score)
        {
            int ticker_limit = 200;

            return score >= ticker_limit;
        }

        public void setCurrentScore(int val)
        {
            // Only clamps and notifies; unlike setTotalScore and setBestScore, it writes nothing
            // to storage.
            current_score = Mathf.Min(val, MAX_VAL);
            current_score = Mathf.Max(current_score, MIN_VAL);

            _scoreNotification();
        }

        public void setTotalScore(int val)
        {
            total_score = Mathf.Min(val, MAX_VAL);
            total_score = Mathf.Max(total_score, MIN_VAL);

            SaveWrapper.setInt(KeyDefine.TOTAL_SCORE, total_score);

            _scoreNotification();
        }

        public void setBestScore(int val)
        {
            best_score = Mathf.Min(val, MAX_VAL);
            best_score = Mathf.Max(best_score, MIN_VAL);

            SaveWrapper.setInt(KeyDefine.BEST_SCORE, best_score);

            _scoreNotification();
        }

        /// <summary>
        /// Returns true only when this game set the flag in _attachCurrentScore; it then saves
        /// current as best and clears the flag, so a second call returns false.
        /// </summary>
        public bool updateBestScore()
        {
            if (SaveWrapper.getBool(KeyDefine.IS_BEST_SCORE_GAME))
            {
                setBestScore(current_score);
                SaveWrapper.setBool(KeyDefine.IS_BEST_SCORE_GAME, false);

                return true;
            }

            return false;
        }

        public void updateRanking()
        {
            RankingUtility.totalScore();
            RankingUtility.bestScore();
        }

        public string getScoreRank(int score)
        {
            var num = score;

            int[] numarray = new int[8];

            // Splits the score into decimal digits, lowest first; only indexes 2, 3 and 4
            // (hundreds, thousands, ten-thousands) feed the label.
            numarray[0] = (num % 10); num /= 10;
            numarray[1] = (num % 10); num /= 10;
            numarray[2] = (num % 10); num /= 10;
            numarray[3] = (num % 10); num /= 10;
            numarray[4] = (num % 10); num /= 10;
            numarray[5] = (num % 10); num /= 10;
            numarray[6] = (num % 10); num /= 10;
            numarray[7] = (num % 10); num /= 10;

            string str = string.Empty;

            // Example: 12345 gives digits 3, 2 and 1, so "SUPER " + "A" + "" = "SUPER A"; 700
            // gives "C++" because a thousands digit of 0 maps to "C".
            str = _get10000Score(numarray[4]) + _get1000Score(numarray[3]) + _get100Score(numarray[2]);

            // Scores under 100 are replaced by one letter: 85 gives C, 50 gives D, 10 gives E.
            if (score < 100)
            {
                str = _getLowScoreRank(score);
            }

            return str;
        }

        string _getLowScoreRank(int score)
        {
            string str = string.Empty;

            if (score >= 70)
            {
                str = "C";
            }
            else if (score >= 30)
            {
                str = "D";
            }
            else
            {
                str = "E";
            }

            return str;
        }

        string _get10000Score(int i)
        {
            string str = string.Empty;

            switch (i)
            {
                case 9: str = "KING OF "; break;
                case 8: str = "DIAMOND "; break;
                case 7: str = "PLATINUM "; break;
                case 6: str = "GOLDEN "; break;
                case 5: str = "FANTASTIC "; break;
                case 4: str = "GREAT "; break;
                case 3: str = "ULTRA "; break;
                case 2: str = "HYPER "; break;
                case 1: str = "SUPER "; break;
                default: str = string.Empty; break;
            }

            return str;
        }

        string _get1000Score(int i)
        {
            string str = string.Empty;

            switch (i)
            {
                case 9: str = "GOD"; break;
                case 8: str = "MASTER"; break;
                case 7: str = "PRO"; break;
                case 6: str = "DX"; break;
                case 5: str = "SSS"; break;
                case 4: str = "SS"; break;
                case 3: str = "S"; break;
                case 2: str = "A"; break;
                case 1: str = "B"; break;
                default: str = "C"; break;
            }

            return str;
        }

        string _get100Score(int i)
        {
            string str = string.Empty;

            switch (i)
            {
                case 7:
                case 8:
                case 9:
                    str = "++"; break;
                case 4:
                case 5:
                case 6:
                    str = "+"; break;
                default: str = string.Empty; break;
            }

            return str;
        }

        public int getScoreLevel(int score)
        {
            int rank = 1;

            // Checked from the top down, so the first threshold met wins: 7999 is level 4 and 8000
            // is level 5.
            if (score >= 10000) { rank = 6; }
            else if (score >= 8000) { rank = 5; }
            else if (score >= 5000) { rank = 4; }
            else if (score >= 2000) { rank = 3; }
            else if (score >= 1000) { rank = 2; }
            else { rank = 1; }

            return rank;
        }

        public bool isPassScore(int score)
        {
            int rank = getScoreLevel(score);

            // Level 2 or higher passes, which means any score of 1000 or more.
            int pass = 2;

            return rank >= pass;
        }

        void _scoreNotification()
        {
            // The tutorial message carries current_score under "val" with type WOW_MAX_SCORE.
            NotificationCenter.DefaultCenter.PostNotification(this, "onScoreChange");

            Hashtable ht = new Hashtable();
            ht.Add("type", TutorialManager.TYPE.WOW_MAX_SCORE);
            ht.Add("val", current_score);

            NotificationCenter.DefaultCenter.PostNotification(this, "onTutorial", ht);
        }
    }
}
