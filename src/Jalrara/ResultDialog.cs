/*
 * Game over view: counts the score up, then shows its rank, with the best score below. Records
 * the play (best score, pass score flag, game over count, ranking). RetryButton starts a new game
 * (after an interstitial when one is due); ShareButton tweets the result for a reward.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ObroLin;
using Sick;

namespace Jalrara {
    public class ResultDialog : MonoBehaviour {
        private CommonClasses common;
        private JalraraClasses jalrara;

        private Transform _container;
        private Text _titleText;
        private Text _scoreText;
        private ShowCountCycle _scoreCountCycle;
        private Text _rankText;
        private Text _bestScoreText;
        /// <summary>
        /// Set during the shrink so that repeated Retry taps run the hide callback once; _show
        /// clears it for the next game over.
        /// </summary>
        private bool is_hiding = false;

        private void Awake() {
            common = GameObject.Find ("CommonClasses").transform.GetComponent<CommonClasses> ();
            jalrara = GameObject.Find ("JalraraClasses").transform.GetComponent<JalraraClasses> ();

            _container = transform.FindChild ("Container");
            _titleText = _container.FindChild ("TitleText").GetComponent<Text> ();
            _scoreText = _container.FindChild ("ScoreText").GetComponent<Text> ();
            _scoreCountCycle = _scoreText.GetComponent<ShowCountCycle> ();
            _rankText = _container.FindChild ("RankText").GetComponent<Text> ();
            _bestScoreText = _container.FindChild ("BestScoreText").GetComponent<Text> ();
        }

        /// <summary>
        /// Moves the game to GAMEOVER and turns availability off before any result is saved or
        /// shown.
        /// </summary>
        public void show() {
            common.game.changeState (GameService.STATE.GAMEOVER);
            GameService.changeAvalableState (false);

            // The score is read before updateBestScore runs, so the best, pass and rank checks all
            // use this play's score. The best-score label is read after the update.
            int score = ScoreModel.current_score;
            bool is_best = common.score.updateBestScore ();
            bool is_pass = common.score.isPassScore (score);
            SaveWrapper.setBool (KeyDefine.IS_PASS_SCORE_GAME, is_pass);
            SaveWrapper.incrementInt (KeyDefine.GAMEOVER_COUNT);
            common.score.updateRanking ();

            _titleText.text = is_best ? StringManager.Instance.get ("WORD_NEW_RECORD") : "GAME OVER";
            // Clears the score and rank text first, so values from the previous game do not flash
            // while the view pops in.
            _scoreText.text = "0";
            _rankText.text = string.Empty;
            _bestScoreText.text = StringManager.Instance.get ("WORD_BEST") + ": " + ScoreModel.best_score;
            _show ();

            // A zero score plays its own sound and skips the count-up. Otherwise ShowCountCycle
            // counts the text up to the score.
            if (score == 0) {
                common.sound.system ("result_score_zero");
            } else {
                common.sound.system ("result_score_rolling");
                _scoreCountCycle.GetNext (score);
            }
            // The rank appears 0.2 s after the count-up's duration, and the same delay applies to
            // a zero score. The good-rank sound plays only when the score passed.
            GameUtil.Instance.wait (_scoreCountCycle.duration + 0.2f, () => {
                _rankText.text = StringManager.Instance.get ("WORD_RANK") + ": " + common.score.getScoreRank (score);
                if (is_pass) {
                    common.sound.system ("result_rank_good");
                }
            });
        }

        public void onButtonClick(GameObject buttonObj) {
            switch (buttonObj.name) {
                case "RetryButton":
                    // Runs once the view has shrunk away. It switches to LOADING, then shows an
                    // interstitial when ADService says one is due and clears the panels after it
                    // closes; otherwise it clears the panels at once.
                    _hide (() => {
                        common.game.changeState (GameService.STATE.LOADING);
                        if (ADService.isDisplayInterstitial ()) {
                            AdMobManager.DisplayInterstitial (() => {
                                jalrara.panel.destroyPanelsStart ();
                            });
                        } else {
                            jalrara.panel.destroyPanelsStart ();
                        }
                    });
                    break;

                case "ShareButton":
                    // Share leaves the result view open and hands the tweet and its reward to
                    // UIManager.
                    common.ui.rewardTweet ();
                    break;
            }
        }

        private void _show() {
            is_hiding = false;
            gameObject.SetActive (true);

            RectTransform rect = _container.GetComponent<RectTransform> ();
            rect.localScale = Vector3.zero;
            rect.DOScale (Vector3.one, 0.2f).SetEase (Ease.Linear);
        }

        private void _hide(System.Action callback) {
            if (is_hiding) {
                return;
            }
            is_hiding = true;

            RectTransform rect = _container.GetComponent<RectTransform> ();
            rect.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InBack).OnComplete(() => {
                gameObject.SetActive (false);
                callback ();
            });
        }
    }
}
