/*
 * Drives the game's on-screen interface: the score, point and turn counters, the next-panel logo,
 * the star button, the slide-out menu and the modal dialogs opened from it. Start looks up every
 * scene object by name and creates one hidden instance of each dialog view, then calls render, so
 * no other method works before Start has run. Button clicks come through onButtonClick, which
 * dispatches on the clicked object's name to private handlers. Those handlers share the
 * is_button_processing and is_shaking flags to block overlapping animations. Counter updates
 * arrive through the four notifications registered in Start, and confirmations go through
 * common.dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Tack;
using Sick;
using ObroLin;

namespace Jalrara
{
    /// <summary>
    /// Expects scene objects named CommonClasses, JalraraClasses, MainBoard, Canvases/UICanvas,
    /// Canvases/DialogCanvas and BaseCanvas children; GameObject.Find returns null for a missing
    /// one, and the chained .transform then throws in Start.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        private CommonClasses common;
        private JalraraClasses jalrara;

        private Transform uiCanvas;
        private Transform topUI;
        private Text currentScoreText;
        /// <summary>
        /// Each ShowCountCycle sits on the same object as its Text and receives the new value
        /// through GetNext when the matching notification fires.
        /// </summary>
        private ShowCountCycle currentScoreTextCountCycle;
        /// <summary>
        /// The score text uses 270 normally and drops to 220 once the score reaches six digits (see
        /// onScoreChange).
        /// </summary>
        int current_score_normal_font_size = 270;
        int current_score_small_font_size = 220;
        private Text bestScoreText;
        private ShowCountCycle bestScoreTextCountCycle;

        private Text currentPointText;
        private ShowCountCycle currentPointTextCountCycle;

        private Text currentTurnText;
        private Text shareCreditText;

        private Image nextPanelImage;
        private Image nextPanelHintImage;

        private Transform menuButton;
        private Transform starButton;
        private Transform backButton;
        private Transform shopButton;
        private Transform reviewButton;
        private Transform languageButton;
        private Transform rankingButton;
        private Transform infoButton;
        private Transform retryButton;
        private Transform soundButton;
        private Transform retryButtonIcon;
        private Transform soundButtonIcon;
        private Sprite soundOffIcon;
        private Sprite soundOnIcon;
        private Image starButtonImage;
        private Text starRemainText;
        private Transform recommendAppButton;
        private Transform recommendAppDoodle;

        Transform menuUI;
        Transform mainBoard;
        private Transform underUI;

        /// <summary>
        /// Set while a punch-scale from _shakeTransform is running; a second shake requested
        /// meanwhile is skipped, but its callback still runs.
        /// </summary>
        private bool is_shaking = false;
        private bool is_star_on = false;
        /// <summary>
        /// Lock for multi-step button animations: set by _menuOpen, _starButton and _retry, and
        /// cleared by the end of _moveMenuUIs, the star callbacks or the retry dialog step. While
        /// it is set, Menu, Back and Star only shake and Retry plays an error sound.
        /// </summary>
        private bool is_button_processing = false;
        /// <summary>
        /// True from the start of _menuOpen until the last tween of _backToMain completes.
        /// </summary>
        public  bool is_menu_on = false;
        /// <summary>
        /// While true, the menu button refuses to open and shakes instead.
        /// </summary>
        public  bool is_panel_backing = false;

        private Transform dialogCanvas;
        private GameObject infoDialogPrefab;
        private GameObject purchaseDialogPrefab;
        private GameObject languageDialogPrefab;
        private GameObject resultDialogPrefab;
        private GameObject giftDialogPrefab;
        private GameObject movieDialogPrefab;
        /// <summary>
        /// Looping star-button "appeal" tween; it exists only while is_star_dancing is true and is
        /// killed when that flag is cleared.
        /// </summary>
        private Sequence _appeal_seq;
        private bool is_star_dancing = false;
        /// <summary>
        /// Mirrors the saved IS_PURCHASED_REMOVE_ADS flag; it gates the next-panel logo, its hint
        /// animation and onNextPanelChange.
        /// </summary>
        public  bool is_purchased_remove_ads;

        private void Start()
        {
            common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
            jalrara = GameObject.Find("JalraraClasses").transform.GetComponent<JalraraClasses>();
            // These four notification names match the four private handler methods of the same
            // names near the end of this class.
            NotificationCenter.DefaultCenter.AddObserver(this, "onScoreChange");
            NotificationCenter.DefaultCenter.AddObserver(this, "onPointChange");
            NotificationCenter.DefaultCenter.AddObserver(this, "onTurnChange");
            NotificationCenter.DefaultCenter.AddObserver(this, "onNextPanelChange");

            uiCanvas = GameObject.Find("Canvases/UICanvas").gameObject.transform;

            topUI = uiCanvas.FindChild("TopUI").gameObject.transform;

            currentScoreText = topUI.FindChild("CurrentScore").gameObject.transform.GetComponent<Text>();
            currentScoreTextCountCycle = currentScoreText.transform.GetComponent<ShowCountCycle>();

            menuUI = uiCanvas.FindChild("MenuUI").gameObject.transform;
            mainBoard = GameObject.Find("MainBoard").gameObject.transform;
            backButton = menuUI.FindChild("BackButton").gameObject.transform;
            recommendAppButton = menuUI.FindChild("RecommendApp").gameObject.transform;
            recommendAppDoodle = menuUI.FindChild("RecommendDoodle").gameObject.transform;
            retryButton = menuUI.FindChild("RetryButton").gameObject.transform;
            retryButtonIcon = menuUI.FindChild("RetryButton/Icon").gameObject.transform;
            shopButton = menuUI.FindChild("ShopButton").gameObject.transform;
            reviewButton = menuUI.FindChild("ReviewButton").gameObject.transform;
            languageButton = menuUI.FindChild("LanguageButton").gameObject.transform;
            rankingButton = menuUI.FindChild("RankingButton").gameObject.transform;
            infoButton = menuUI.FindChild("InfoButton").gameObject.transform;
            soundButton = menuUI.FindChild("SoundButton").gameObject.transform;
            soundButtonIcon = menuUI.FindChild("SoundButton/Icon").gameObject.transform;
            soundOnIcon = Resources.Load<Sprite>("Sprite/icon_sound_on");
            soundOffIcon = Resources.Load<Sprite>("Sprite/icon_sound_off");

            // The next-panel "logo" and its hint image live on BaseCanvas, not on the UI canvas; a
            // zero-length fade to 0 hides the hint until switchNextPanelHint shows it.
            nextPanelImage = GameObject.Find("BaseCanvas/Logo").gameObject.transform.GetComponent<Image>();
            nextPanelHintImage = GameObject.Find("BaseCanvas/HintNextPanel").gameObject.transform.GetComponent<Image>();
            nextPanelHintImage.DOFade(0f, 0f);


            menuButton = topUI.FindChild("MenuButton").gameObject.transform;
            starButton = topUI.FindChild("StarButton").gameObject.transform;
            starButtonImage = starButton.GetComponent<Image>();

            starRemainText = starButton.FindChild("StarRemainText").GetComponent<Text>();
            // The remaining-star count stays transparent until switchStarRemainText(true).
            starRemainText.DOFade(0f, 0f);

            underUI = uiCanvas.FindChild("UnderUI").gameObject.transform;

            bestScoreText = underUI.FindChild("BestScore").gameObject.transform.GetComponent<Text>();
            bestScoreTextCountCycle = bestScoreText.transform.GetComponent<ShowCountCycle>();

            currentPointText = underUI.FindChild("CurrentPoint").gameObject.transform.GetComponent<Text>();
            currentPointTextCountCycle = currentPointText.transform.GetComponent<ShowCountCycle>();

            currentTurnText = underUI.FindChild("CurrentTurn").gameObject.transform.GetComponent<Text>();

            dialogCanvas = GameObject.Find("Canvases/DialogCanvas").gameObject.transform;

            //making prefabs
            infoDialogPrefab = Resources.Load<GameObject>("Prefab/UIs/InfoView");
            infoDialogPrefab = Instantiate(infoDialogPrefab);
            infoDialogPrefab.transform.SetParent(dialogCanvas, false);
            infoDialogPrefab.name = "InfoView";
            infoDialogPrefab.gameObject.SetActive(false);

            languageDialogPrefab = Resources.Load<GameObject>("Prefab/UIs/LanguageView");
            languageDialogPrefab = Instantiate(languageDialogPrefab);
            languageDialogPrefab.transform.SetParent(dialogCanvas, false);
            languageDialogPrefab.name = "LanguageView";
            languageDialogPrefab.gameObject.SetActive(false);

            purchaseDialogPrefab = Resources.Load<GameObject>("Prefab/UIs/PurchaseView");
            purchaseDialogPrefab = Instantiate(purchaseDialogPrefab);
            purchaseDialogPrefab.transform.SetParent(dialogCanvas, false);
            purchaseDialogPrefab.name = "PurchaseView";
            purchaseDialogPrefab.gameObject.SetActive(false);

            resultDialogPrefab = Resources.Load<GameObject>("Prefab/UIs/ResultView");
            resultDialogPrefab = Instantiate(resultDialogPrefab);
            resultDialogPrefab.transform.SetParent(dialogCanvas, false);
            resultDialogPrefab.name = "ResultView";
            resultDialogPrefab.gameObject.SetActive(false);

            giftDialogPrefab = Resources.Load<GameObject>("Prefab/UIs/GiftView");
            giftDialogPrefab = Instantiate(giftDialogPrefab);
            giftDialogPrefab.transform.SetParent(dialogCanvas, false);
            giftDialogPrefab.name = "GiftView";
            giftDialogPrefab.gameObject.SetActive(false);

            movieDialogPrefab = Resources.Load<GameObject>("Prefab/UIs/MovieRewardView");
            movieDialogPrefab = Instantiate(movieDialogPrefab);
            movieDialogPrefab.transform.SetParent(dialogCanvas, false);
            movieDialogPrefab.name = "MovieRewardView";
            movieDialogPrefab.gameObject.SetActive(false);

            // Read before render below, because render chooses whether the logo is visible from
            // this flag.
            is_purchased_remove_ads = SaveWrapper.getBool(KeyDefine.IS_PURCHASED_REMOVE_ADS);

            // The first render applies the saved sound state, the doodle language and the star
            // button visibility to the freshly found objects.
            this.render();
        }

        /// <summary>
        /// Runs only for players who bought ad removal; for others the hint stays hidden whatever
        /// is_show is.
        /// </summary>
        public void switchNextPanelHint(bool is_show)
        {
            if(!is_purchased_remove_ads) return;

                 if(is_show) 
                 {
                     // Showing fades in to half opacity over 0.5s. After a 0.5s delay, two endless
                     // yoyo tweens start: an alpha pulse toward 1 and a 3-unit bob up from the
                     // current local y.
                     nextPanelHintImage.DOFade(0.5f, 0.5f);
                     nextPanelHintImage.GetComponent<Image>().DOFade(1f,0.3f).SetDelay(0.5f).SetEase(Ease.OutBack).SetLoops(-1, LoopType.Yoyo);
                     nextPanelHintImage.transform.DOLocalMoveY(nextPanelHintImage.transform.localPosition.y + 3f, 0.3f).SetDelay(0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                 } else {
                     // Both the transform tween (bob) and the image tween (pulse) must be killed,
                     // or the infinite loops would keep overriding the fade-out.
                     nextPanelHintImage.transform.DOKill();
                     nextPanelHintImage.DOKill();
                     nextPanelHintImage.DOFade(0f, 0.5f);
                 }
        }

        /// <summary>
        /// Reapplies persisted state to the UI and can be called again at any time: after a sound
        /// toggle, after the star mode ends, or after a purchase.
        /// </summary>
        public void render()
        {
            // A sound flag that has never been saved counts as on here.
            var isSoundOn = SaveWrapper.getBool(KeyDefine.SOUND_ON, true);
            _changeSoundIcon(isSoundOn);
            _changeDoodle();
            if(is_purchased_remove_ads){
                nextPanelImage.DOFade(1,0f);
            } else {
                nextPanelImage.DOFade(0,0f);
                // Without the purchase, any running hint bob is stopped and the hint is hidden
                // along with the logo.
                nextPanelHintImage.transform.DOKill();
                nextPanelHintImage.DOFade(0,0f);
            }

            // The star button stays transparent and unclickable until the first-star hint has been
            // recorded as shown.
            if(SaveWrapper.getBool(KeyDefine.IS_DISPLAYED_HINT_FIRST_STAR, false))
            {
                starButton.GetComponent<Button>().interactable = true;
                starButtonImage.DOFade(1,0f);
            } else {
                starButton.GetComponent<Button>().interactable = false;
                starButtonImage.DOFade(0,0f);
            }
        }

        private void _changeSoundIcon(bool is_on)
        {
            if(is_on){
                soundButtonIcon.GetComponent<Image>().sprite = soundOnIcon;
            } else {
                soundButtonIcon.GetComponent<Image>().sprite = soundOffIcon;
            }
        }

        /// <summary>
        /// Picks the recommendation doodle sprite by language: "ja" gets the Japanese image, every
        /// other language gets the English one. The purchase view is switched on around the swap
        /// and always ends inactive.
        /// </summary>
        private void _changeDoodle()
        {
            purchaseDialogPrefab.gameObject.SetActive(true);
            if(GameUtil.getLang() == "ja")
            {
                recommendAppDoodle.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/doodles/doodle_recommend_jpn");
            } else {
                recommendAppDoodle.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/doodles/doodle_recommend_eng");
            }
            purchaseDialogPrefab.gameObject.SetActive(false);
        }

        //ボタン処理
        public void onButtonClick(GameObject buttonObj)
        {
            switch(buttonObj.name)
            {
                case "MenuButton" :
                    // The menu opens only when all five checks pass: no panel is backing, the game
                    // is not LOADING, play is available, no other button animation is running, and
                    // the first gesture has been completed. Otherwise the button shakes as a
                    // refusal.
                    bool is_no_loading_state = GameService.state != GameService.STATE.LOADING;
                    bool is_avalable_state = GameService.is_avalable;
                    bool is_first_gesture_end = SaveWrapper.getBool(KeyDefine.IS_FIRST_GESTURE_END, false);
                    if(
                        !is_panel_backing && 
                        is_no_loading_state &&
                        is_avalable_state &&
                        !is_button_processing &&
                        is_first_gesture_end
                    )
                    {
                        _menuOpen();
                    } else 
                    {
                        _shakeTransform(menuButton, null);
                    }
                    break;
                case "BackButton" :
                    if(is_button_processing)
                    {
                        _shakeTransform(backButton, null);
                    } else {
                        _backToMainButton();
                    }
                    break;
                case "RetryButton" :
                    _retry();
                    break;
                case "RecommendApp" :
                    _recommendApp();
                    break;
                case "StarButton" :
                    if(is_button_processing)
                    {
                        _shakeTransform(starButton, null);
                    } else {
                        _starButton();
                    }
                    break;
                case "ShareButton" :
                    break;
                case "SoundButton" :
                    _soundButton();
                    break;
                case "ShopButton" :
                    _shopButton();
                    break;
                case "ReviewButton" :
                    openReview();
                    break;
                case "LanguageButton" :
                    _languageButton();
                    break;
                case "RankingButton" :
                    openRanking();
                    break;
                case "InfoButton" :
                    _infoButton();
                    break;
                case "Logo" :
                    logoPunchSoft();
                    break;
                case "InterruptionButton" :
                    appQuit();
                    break;
                case "MailButton" :
                    openMail();
                    break;
                case "ADSButton" :
                    break;
                case "AdMobButton" :
                    // Asks the AdMobManager in the scene to load both a banner and an interstitial
                    // ad.
                    var amobj = GameObject.Find ("AdMobManager").transform.GetComponent<Sick.AdMobManager> ();
					amobj.RequestBanner ();
					amobj.RequestInterstitial ();
					break;
				case "InterstitialButton":
					// Shows an interstitial with an empty completion callback.
					Sick.AdMobManager.DisplayInterstitial(() => {});
					break;
                default :
                    break;
            }
        }

        /// <summary>
        /// Clears the one-time tweet reward flag, so rewardTweet can grant the reward again.
        /// </summary>
        public void reset()
        {
            SaveWrapper.setBool (KeyDefine.IS_REWARD_TWEETED, false);
        }

        /// <summary>
        /// Grants the share reward at most once until reset. The result dialog is hidden so the
        /// screenshot is taken without it, and it is shown again in both outcomes of the capture
        /// callback.
        /// </summary>
        public void rewardTweet()
        {
            bool is_reward_done = SaveWrapper.getBool (KeyDefine.IS_REWARD_TWEETED, false);

            if (is_reward_done) {
                Debug.Log ("Tweet済み");
                return;
            }

            resultDialogPrefab.SetActive(false);

            ScreenShotService.Instance.Take (path => {
                // An empty or null path means the capture failed, so an error dialog replaces the
                // share prompt.
                if (!string.IsNullOrEmpty (path)) {
                    resultDialogPrefab.SetActive(true);
                    this._rewardTweetWithPicture (path, 100);
                } else {
                    resultDialogPrefab.SetActive(true);
                    var dialog = DialogManager.createParam ();
                    dialog.title = "ERROR";
                    dialog.message = StringManager.Instance.get("DIALOG_SYSTEM_ERROR");
                    common.dialog.add (dialog);
                }
            });
        }

        /// <summary>
        /// Asks for confirmation, then shares the score text and the screenshot. Only a confirmed
        /// share saves the reward flag and opens the gift dialog with attach_point stars (100 by
        /// default). A failed or cancelled share shows a failure dialog and leaves the flag unset,
        /// so the reward can be tried again.
        /// </summary>
        private void _rewardTweetWithPicture(string picture_path, int attach_point = 100)
        {
            // The share text is built now, so it carries the score as it is when the prompt opens.
            var share_message = getShareText();

            var dialog = DialogManager.createParam ();
            dialog.title = "INFO";
            dialog.message = StringManager.Instance.get("DIALOG_TWEET_REWARD01");

            dialog.buttonTypes = new DialogManager.BUTTON_TYPE[] {
                DialogManager.BUTTON_TYPE.OK,
                DialogManager.BUTTON_TYPE.CANCEL
            };
            // Index 1 is the CANCEL entry in buttonTypes.
            dialog.cancel_index = 1;

            dialog.callback = (cb_type) => {
                if(cb_type == DialogManager.BUTTON_TYPE.OK){
                    Tack.ShareWrapper.share(share_message, Define.TRANSFER_APP_URL, picture_path, has_shared => {

                        if(has_shared){
                                SaveWrapper.setBool(KeyDefine.IS_REWARD_TWEETED, true);
                                GiftDialog.Param param = new GiftDialog.Param();
                                param.is_retry = false;
                                param.star_value = attach_point;
                                common.ui.giftOpen(param);
                            }
                            if(!has_shared){
                                var failed_dialog = DialogManager.createParam();
                                failed_dialog.title = "Hmm...";
                                failed_dialog.message = StringManager.Instance.get("DIALOG_TWEET_FAILED");
                                failed_dialog.buttonTypes = new DialogManager.BUTTON_TYPE[]{
                                    DialogManager.BUTTON_TYPE.OK
                                };
                                common.dialog.add (failed_dialog);
                            }

                    });
                }
            };

            common.dialog.add (dialog);

        }

        //スクショモードボタンは使わない
        private void _screenShotMode(bool is_screenmode)
        {
            this._switchScreenShotMode(!is_screenmode);
        }

        private void _switchScreenShotMode(bool is_show)
        {
        }

        /// <summary>
        /// Plays a short punch-scale on t and runs callback when it ends. If another shake is
        /// already running, callback runs at once with no animation, so chained actions never wait
        /// on a shake that cannot start.
        /// </summary>
        private void _shakeTransform(Transform t, Action callback)
        {
            if(is_shaking)
            {
                if(callback != null) callback();
                return;
            }

            is_shaking = true;

            // Punch of 0.5 on x and y over 0.1s with vibrato 30 and elasticity 1.
            t.DOPunchScale(new Vector3(0.5f,0.5f), 0.1f, 30, 1).OnComplete(()=>{
                is_shaking = false;
                if(callback != null) callback();
            });
        }

        /// <summary>
        /// Each open method below activates the dialog instance made in Start and hands control to
        /// its own controller's show.
        /// </summary>
        public void movieRewardOpen()
        {
            movieDialogPrefab.gameObject.SetActive(true);
            var dialog_controller = movieDialogPrefab.transform.GetComponent<MovieRewardDialog>();
            dialog_controller.show();
        }

        public void giftOpen(GiftDialog.Param p)
        {
            giftDialogPrefab.gameObject.SetActive(true);
            var dialog_controller = giftDialogPrefab.transform.GetComponent<GiftDialog>();
            dialog_controller.show(p);
        }

        public void resultOpen()
        {
            resultDialogPrefab.gameObject.SetActive(true);
            var dialog_controller = resultDialogPrefab.transform.GetComponent<ResultDialog>();
            dialog_controller.show();
        }

        /// <summary>
        /// Public entry to the shop, with the same product and network checks as the shop button.
        /// </summary>
        public void purchaseOpen()
        {
            this._shopButton();
        }

        public void openMail()
        {
            MailService.Instance.claim(StringManager.Instance.get("WORD_CLAIM"));
        }

        /// <summary>
        /// Both REVIEW and MAIL save REVIEW_DONE before acting; CANCEL saves nothing.
        /// </summary>
        public void openReview()
        {
            var dialog = DialogManager.createParam();
            dialog.title = "INFO";
            dialog.message = StringManager.Instance.get("DIALOG_REVIEW_ASK");
            dialog.buttonTypes = new DialogManager.BUTTON_TYPE[] {
                DialogManager.BUTTON_TYPE.REVIEW,
                DialogManager.BUTTON_TYPE.MAIL,
                DialogManager.BUTTON_TYPE.CANCEL
            };

            dialog.callback = (type) => {
                if(type == DialogManager.BUTTON_TYPE.REVIEW) {
                    SaveWrapper.setBool (KeyDefine.REVIEW_DONE, true);
                    Application.OpenURL (Define.REVIEW_URL);
                } else if (type == DialogManager.BUTTON_TYPE.MAIL) {
                    SaveWrapper.setBool (KeyDefine.REVIEW_DONE, true);
                    openMail();
                }
            };

            common.dialog.add(dialog);            
        }

        /// <summary>
        /// On iOS, the score is pushed to the ranking first and the leaderboard opens 0.5s later.
        /// Every other platform gets an "under construction" dialog.
        /// </summary>
        public void openRanking()
        {
            if(GameUtil.isIOS()){
                common.score.updateRanking();
                GameUtil.Instance.wait(0.5f, ()=>{
                    RankingUtility.ShowLeaderboardUI();
                });
            } else {
                    var dialog = DialogManager.createParam();
                    dialog.title = "Hmm...";
                    dialog.message = StringManager.Instance.get("WORD_UNDERCONSTRUCTION");
                    dialog.buttonTypes = new DialogManager.BUTTON_TYPE[]{
                        DialogManager.BUTTON_TYPE.OK
                    };
                    dialog.cancel_index = 1;
                    dialog.callback = (type) => {};
                    common.dialog.add (dialog);
            }
        }

        private void _infoButton()
        {
            infoDialogPrefab.gameObject.SetActive(true);
            var dialog_controller = infoDialogPrefab.transform.GetComponent<InfoDialog>();
            dialog_controller.show();
        }

        /// <summary>
        /// Opens the purchase view only when _isShopOpenable passes, otherwise shows the offline
        /// dialog.
        /// </summary>
        private void _shopButton()
        {
            if(_isShopOpenable()){
                purchaseDialogPrefab.gameObject.SetActive(true);
                var dialog_controller = purchaseDialogPrefab.transform.GetComponent<PurchaseDialog>();
                dialog_controller.show();
            } else {
                this.showNetworkError();
            }
        }

        public void showNetworkError()
        {
			var dialog = DialogManager.createParam();
			dialog.title = "Hmm...";
			dialog.message = StringManager.Instance.get("DIALOG_NETWORK_OFFLINE");
			dialog.buttonTypes = new DialogManager.BUTTON_TYPE[]{
				DialogManager.BUTTON_TYPE.OK
			};
			dialog.cancel_index = 1;
			common.dialog.add (dialog);
        }

        /// <summary>
        /// Returns false if no products were loaded, or if the device is offline even with products
        /// loaded. Both cases are reported as a network error by the caller.
        /// </summary>
        private bool _isShopOpenable()
        {
            var products = common.purchase.getList();

            //アイテムが表示できなかったらNetError
            if(products.Count == 0){
                return false;
            }

            //アイテムが取れていても通信エラーならNetError
            if(!GameUtil.isNetworkOnline()){
                return false;
            }

            return true;
        }

        private void _languageButton()
        {
            languageDialogPrefab.gameObject.SetActive(true);
            var dialog_controller = languageDialogPrefab.transform.GetComponent<LanguageDialog>();
            dialog_controller.show();
        }

        /// <summary>
        /// Locks buttons, shakes the menu button, and once the shake ends slides the top UI and UI
        /// pool list out (anchored x 1000). It moves the board and hand to world x 410 and then
        /// staggers the menu items in. The lock is released at the end of _moveMenuUIs.
        /// </summary>
        private void _menuOpen()
        {
        
            is_menu_on = true;
            //オープン中はボタン押せなくする
            _switchButtonProcessing(true);

            _shakeTransform(menuButton, ()=>{

                var ease = Ease.OutBack;
                var speed = 0.3f;
                var delay = 0f;

                topUI.GetComponent<RectTransform>().DOAnchorPosX(1000,speed).SetDelay(delay).SetEase(ease);
                common.uipool.uiPoolList.GetComponent<RectTransform>().DOAnchorPosX(1000,speed).SetEase(ease);
                mainBoard.DOMoveX(410,speed).SetDelay(delay).SetEase(ease);
                jalrara.deck.handPanelList.transform.DOMoveX(410,speed).SetDelay(delay).SetEase(ease);

                StartCoroutine(_moveMenuUIs());

            });

        }

        /// <summary>
        /// Slides menu items in order: back, then retry, sound and recommendation together, then
        /// shop, ranking, language, review and info, with 0.05s between groups. Opening first waits
        /// 0.15s, so the lock clears after 0.15 + 7 × 0.05 = 0.5s. Closing skips that wait and
        /// clears it after 0.35s.
        /// </summary>
        private IEnumerator _moveMenuUIs(bool is_reverse = false)
        {
            var interval = 0.05f;

            if(!is_reverse)
            {
                //頭にスリープ入れる
                yield return new WaitForSeconds(interval * 3);
            }

            _moveMenuUI(backButton, is_reverse);
            yield return new WaitForSeconds(interval);

            _moveMenuUI(retryButton, is_reverse);
            _moveMenuUI(soundButton, is_reverse);
            _moveMenuUI(recommendAppDoodle, is_reverse);
            _moveMenuUI(recommendAppButton, is_reverse);
            yield return new WaitForSeconds(interval);

            _moveMenuUI(shopButton, is_reverse);
            yield return new WaitForSeconds(interval);

            _moveMenuUI(rankingButton, is_reverse);
            yield return new WaitForSeconds(interval);

            _moveMenuUI(languageButton, is_reverse);
            yield return new WaitForSeconds(interval);

            _moveMenuUI(reviewButton, is_reverse);
            yield return new WaitForSeconds(interval);

            _moveMenuUI(infoButton, is_reverse);
            yield return new WaitForSeconds(interval);

            // Releasing the button lock here happens on both opening and closing, because both run
            // this coroutine.
            _switchButtonProcessing(false);

        }

        /// <summary>
        /// Moves t by 610 relative to its current anchored x (−610 when reversed) over 0.3s.
        /// Positions are relative, so each open must be matched by one close to return items to
        /// their start.
        /// </summary>
        private void _moveMenuUI(Transform t, bool is_reverse = false)
        {
            var rect = t.GetComponent<RectTransform>();
            float pos_x = rect.anchoredPosition.x;
            var distance = 610;
            var speed = 0.3f;
            var ease = Ease.OutBack;
            if(is_reverse){
                distance *= -1;
            }

            rect.DOAnchorPosX(pos_x + distance, speed).SetEase(ease);

        }

        /// <summary>
        /// Back runs only after its shake finishes; the final callback just logs.
        /// </summary>
        private void _backToMainButton()
        {
                _shakeTransform(backButton, () => {
                    _backToMain(() => {
                        Debug.Log("back done");
                    });
                });
        }

        /// <summary>
        /// Slides the menu items out at once, then 0.2s later returns the top UI and pool to
        /// anchored x 0. The board returns to x 400 after 0.15s and the hand after 0.3s. The hand's
        /// tween is the last to finish, so its completion clears is_menu_on, realigns the hand
        /// panels and runs callback.
        /// </summary>
        private void _backToMain(Action callback)
        {
                var ease = Ease.OutBack;
                var speed = 0.3f;
                StartCoroutine(_moveMenuUIs(true));
                GameUtil.Instance.wait(0.2f, delegate {
                    topUI.GetComponent<RectTransform>().DOAnchorPosX(0,speed).SetEase(ease);
                    common.uipool.uiPoolList.GetComponent<RectTransform>().DOAnchorPosX(0,speed).SetEase(ease);
                    mainBoard.DOMoveX(400,speed).SetDelay(0.15f).SetEase(ease);
                    jalrara.deck.handPanelList.transform.DOMoveX(400,speed).SetDelay(0.3f).SetEase(ease).OnComplete(() => {
                        is_menu_on = false;
                    jalrara.deck.adjustCorrectPosition();
                        callback();
                    });
                });
        }

        public void switchStarRemainText(bool is_display)
        {
            // Showing fades in over 0.1s; hiding is instant.
            if(is_display)
            {
                starRemainText.DOFade(1f, 0.1f);
            } else {
                starRemainText.DOFade(0, 0f);
            }
        }

        /// <summary>
        /// Starts an endless pulse only when stars remain and no pulse is running. Each cycle
        /// scales to 1.2 and back over 0.1s each way, with a 0.5s delay on the sequence. Stopping
        /// kills the sequence and eases the scale back to 1 after 0.5s.
        /// </summary>
        public void switchStarAppeal(bool is_dance_start)
        {
            if(is_dance_start) 
            {
                if(common.pmanager.getRemainStarCount() <= 0) return;
                if(!is_star_dancing)
                {
                    is_star_dancing = true;
                    var star_scale = 1.2f;
                    _appeal_seq = DOTween.Sequence();
                    _appeal_seq.Append (starButton.DOScale(new Vector3(star_scale, star_scale, star_scale), 0.1f).SetLoops(2, LoopType.Yoyo));
                    _appeal_seq.SetDelay(0.5f);
                    _appeal_seq.SetLoops(-1, LoopType.Yoyo);
                }
            } else 
            {
                if(is_star_dancing){
                    is_star_dancing = false;
                    _appeal_seq.Kill();
                    starButton.DOScale(new Vector3(1.0f, 1.0f, 1.0f),0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
                }
            }


        }

        /// <summary>
        /// Locks buttons and prepares hand objects, then after the shake either enters star mode or
        /// leaves it. It enters only when star mode is off and a balloon is available; every other
        /// case goes to starButtonOff, which also releases the lock.
        /// </summary>
        private void _starButton()
        {
            _switchButtonProcessing(true);
            common.pmanager.setHandObjs();
            _shakeTransform(starButton, () => {
                if(!is_star_on && common.pmanager.isBalloonAvalable()){
                    starButtonRotate(false, ()=>{
                        common.uipool.switchStarUntapArea(true);
                        common.ui.switchStarAppeal(false);
                        _switchButtonProcessing(false);
                        common.pmanager.displayBalloons();
                        // Shows the remaining count, e.g. 3 stars give "× 3".
                        starRemainText.text = "× "+ common.pmanager.getRemainStarCount().ToString();
                        is_star_on = true;
                    });
                } else {
                    starButtonOff();
                }
            });

        }

        /// <summary>
        /// Sets the shared button lock to is_on.
        /// </summary>
        private void _switchButtonProcessing(bool is_on)
        {
            if(is_on) 
            {
                is_button_processing = true;
            } else 
            {
                is_button_processing = false;
            }
        }

        /// <summary>
        /// Spins the star button one full turn and tints it yellow over 0.2s. When the tint
        /// completes, callback runs at once, or in tutorial mode after an extra 1s punch.
        /// </summary>
        public void starButtonRotate(bool is_tutorial, Action callback)
        {
            common.sound.button("star_button");
            starButton.DORotate(new Vector3(0f,0f,360f), 0.2f,RotateMode.FastBeyond360);
            starButtonImage.DOColor(Pallete.YELLOW, 0.2f).OnComplete(()=>{
                if(is_tutorial)
                {
                    starButton.DOPunchScale(new Vector3(0.5f,0.5f), 1f, 10, 1).OnComplete(()=>{
                        callback();
                    });
                } else {
                    callback();
                }
            });
        }

        /// <summary>
        /// After a 0.1s grey tint, restores normal play: render reapplies star visibility, star
        /// mode and balloons are cleared, play becomes available again, the untap area is off, the
        /// lock is released and the pulse stops.
        /// </summary>
        public void starButtonOff()
        {
            starButtonImage.DOColor(Pallete.GRAY, 0.1f).OnComplete(()=>{
                this.render();
                is_star_on = false;
                GameService.changeAvalableState(true, false);
                common.pmanager.hideBalloons();
                common.uipool.switchStarUntapArea(false);
                _switchButtonProcessing(false);
                switchStarAppeal(false);
            });
        }

        /// <summary>
        /// Rejected with an error sound while another button animation holds the lock. Otherwise it
        /// stops play, spins the icon, closes the menu, and then asks for confirmation.
        /// </summary>
        private void _retry()
        {
            if(is_button_processing){
                common.sound.button("button_ng");
                return;
            }
            _switchButtonProcessing(true);
            GameService.changeAvalableState(false, false);
            retryButtonIcon.DORotate(new Vector3(0,0,-360),0.3f,RotateMode.FastBeyond360).SetEase(Ease.OutBack).OnComplete(()=>{
                _backToMain(()=>{
                    _switchButtonProcessing(false);

                    var dialog = DialogManager.createParam ();
                    dialog.title = "INFO";
                    dialog.message = StringManager.Instance.get("DIALOG_PLAY_STOP_TITLE");

                    dialog.buttonTypes = new DialogManager.BUTTON_TYPE[] {
                        DialogManager.BUTTON_TYPE.OK,
                        DialogManager.BUTTON_TYPE.CANCEL
                    };
                    dialog.cancel_index = 1;
                    dialog.callback = (type) => {
                        if(type == DialogManager.BUTTON_TYPE.OK){
                            // Confirming switches to LOADING. The panels are then destroyed,
                            // either after a 0.3s wait and an interstitial ad or directly when no
                            // interstitial is due. Cancelling changes nothing further here.
                            common.game.changeState(GameService.STATE.LOADING);
                            if(ObroLin.ADService.isDisplayInterstitial()){
                                GameUtil.Instance.wait(0.30f, ()=>{
                                    AdMobManager.DisplayInterstitial(()=>{
                                        jalrara.panel.destroyPanelsStart();
                                    });
                                });
                            } else {
                                jalrara.panel.destroyPanelsStart();
                            }
                        }
                    };

                    common.dialog.add (dialog);
                });
            });
        }


        private void _recommendApp()
        {
            _shakeTransform(recommendAppButton, () => {
                var dialog = DialogManager.createParam();
                dialog.title = "INFO";
                dialog.message = StringManager.Instance.get("DIALOG_OPEN_BROWSER");

                dialog.buttonTypes = new DialogManager.BUTTON_TYPE[]{
                    DialogManager.BUTTON_TYPE.OK,
                    DialogManager.BUTTON_TYPE.CANCEL
                };
                dialog.cancel_index = 1;
                dialog.callback = (type) => {
                    if(type == DialogManager.BUTTON_TYPE.OK){
                        var url = Define.TRANSFER_LEVELS_APP_URL;
                        // iOS opens its store URL; every other platform opens the transfer URL.
                        if(GameUtil.isIOS()) url = Define.LEVELS_IOS_APP_URL;
                        Application.OpenURL (url);
                    }
                };

                common.dialog.add (dialog);
            });

        }

        /// <summary>
        /// Flips the saved sound flag and re-renders the icon. When turning sound on, the matching
        /// sound plays after the flag is saved.
        /// </summary>
        private void _soundButton()
        {
            var is_sound_on = SaveWrapper.getBool(KeyDefine.SOUND_ON);
            if(is_sound_on)
            {
                SaveWrapper.setBool(KeyDefine.SOUND_ON, false);
                this.render();
            } else
            {
                SaveWrapper.setBool(KeyDefine.SOUND_ON, true);
                common.sound.matching();
                this.render();
            }
        }

        /// <summary>
        /// Pauses play while asking. OK quits the game; CANCEL or any other result makes escape
        /// clickable again and resumes play.
        /// </summary>
        public void appQuit()
        {
            GameService.changeAvalableState(false, false);
            var dialog = DialogManager.createParam ();
            dialog.title = StringManager.Instance.get("DIALOG_PLAY_INTERRUPTION_TITLE");
            dialog.message = StringManager.Instance.get("DIALOG_PLAY_INTERRUPTION_MESSAGE");

            dialog.buttonTypes = new DialogManager.BUTTON_TYPE[] {
                DialogManager.BUTTON_TYPE.OK,
                DialogManager.BUTTON_TYPE.CANCEL
            };
            dialog.cancel_index = 1;
            dialog.callback = (type) => {
                switch(type){
                    case DialogManager.BUTTON_TYPE.OK :
                        common.game.quit();
                        break;
                    case DialogManager.BUTTON_TYPE.CANCEL :
                    default:
                        GameService.is_escape_clickable = true;
                        GameService.changeAvalableState(true, false);
                        break;
                }
            };

            common.dialog.add (dialog);
        }

        /// <summary>
        /// A WILD next panel gets the full-colour logo and a strong punch; any other colour gets
        /// the mono logo and a soft punch.
        /// </summary>
        public void changeNextLogo()
        {
            if(jalrara.deck.nextPanelColor == Panel.COLOR.WILD)
            {
                nextPanelImage.sprite = Resources.Load<Sprite>("Sprite/logo");
                logoPunchHard();
            } else {
                nextPanelImage.sprite = Resources.Load<Sprite>("Sprite/logo_mono");
                logoPunchSoft();
            }
        }

        /// <summary>
        /// The three logo punches differ in strength: long is 0.1 over 0.5s, hard is 0.5 over 0.2s
        /// with vibrato 30, and soft is 0.05 over 0.1s.
        /// </summary>
        public void logoPunchLong()
        {
            nextPanelImage.transform.DOPunchScale(new Vector3(0.1f,0.1f), 0.5f, 10, 1);
        }

        public void logoPunchHard()
        {
            nextPanelImage.transform.DOPunchScale(new Vector3(0.5f,0.5f), 0.2f, 30, 1);
        }

        public void logoPunchSoft()
        {
            nextPanelImage.transform.DOPunchScale(new Vector3(0.05f,0.05f), 0.1f, 10, 1);
        }

        public void scorePunch()
        {
            currentScoreText.transform.DOPunchScale(new Vector3(0.05f, 0.05f), 1f, 10, 1);
        }

        /// <summary>
        /// Fills SHARE_MESSAGE01 with three arguments in this order: the score with its rank, e.g.
        /// "1234 (&lt;rank word&gt;:&lt;rank&gt;)", the download line, and the hashtags on a new
        /// line.
        /// </summary>
        public string getShareText()
        {
            var hashtags = "\n" + StringManager.Instance.get("HASHTAG");
            var score = ScoreModel.current_score.ToString() + " (" + StringManager.Instance.get("WORD_RANK") + ":" + common.score.getScoreRank(ScoreModel.current_score) + ")";
            var url = "\nDL:" + Define.SHARE_URL_TEXT + "\n";
            return StringManager.Instance.get("SHARE_MESSAGE01", new string[]{ score, url, hashtags });
        }

		/// <summary>
		/// Updates the current and best counters together. Scores of 100000 or more switch to the
		/// smaller font, e.g. 99999 keeps 270 and 100000 gets 220.
		/// </summary>
		private void onScoreChange()
        {
            currentScoreTextCountCycle.GetNext(ScoreModel.current_score);
            bestScoreTextCountCycle.GetNext(ScoreModel.best_score);
            if(ScoreModel.current_score >= 100000)
            {
                currentScoreText.fontSize = current_score_small_font_size;
            } else {
                currentScoreText.fontSize = current_score_normal_font_size;
            }
        }

        private void onPointChange()
        {
            currentPointTextCountCycle.GetNext(PointModel.current_point);
        }

        private void onTurnChange()
        {
            currentTurnText.transform.GetComponent<ShowCountCycle>().GetNext(GameService.current_turn);
        }

        /// <summary>
        /// Ignored until ads are removed. Otherwise the logo is tinted with the next panel's colour
        /// before the sprite and punch are chosen.
        /// </summary>
        private void onNextPanelChange()
        {
            if(!is_purchased_remove_ads) return;
            nextPanelImage.color = Panel.getColorFromColorName(jalrara.deck.nextPanelColor);
            changeNextLogo();
        }

        /// <summary>
        /// Saves and applies the purchase, starts the hint, refreshes the logo, hides the banner
        /// and re-renders. The hint must start after the flag is set, because switchNextPanelHint
        /// returns early without it.
        /// </summary>
        public void removeAdsPurchased()
        {
            SaveWrapper.setBool(KeyDefine.IS_PURCHASED_REMOVE_ADS, true);
            is_purchased_remove_ads = true;
            this.switchNextPanelHint(true);
            this.onNextPanelChange();

            GameObject.Find ("AdMobManager").transform.GetComponent<Sick.AdMobManager> ().hideBanner();
            common.ui.render();
        }

        /// <summary>
        /// Test menu. OK marks ad removal as bought and re-renders, without starting the hint or
        /// hiding the banner. RETRY grants 500 points and opens the movie reward. REVIEW deletes
        /// all saved data. CANCEL (index 3) does nothing.
        /// </summary>
        private void _showDebugDialog()
        {
            var dialog = DialogManager.createParam ();
            dialog.title = "INFO";
            dialog.message = "purchase on, moviereward & 500p , deleteAll, quit";

            dialog.buttonTypes = new DialogManager.BUTTON_TYPE[] {
                DialogManager.BUTTON_TYPE.OK,
                DialogManager.BUTTON_TYPE.RETRY,
                DialogManager.BUTTON_TYPE.REVIEW,
                DialogManager.BUTTON_TYPE.CANCEL
            };
            dialog.cancel_index = 3;
            dialog.callback = (type) => {
                if(type == DialogManager.BUTTON_TYPE.OK){
                    SaveWrapper.setBool(KeyDefine.IS_PURCHASED_REMOVE_ADS, true);
                common.ui.is_purchased_remove_ads = true;
                    common.ui.render();
                    var d = DialogManager.createParam();
                    d.title = "THANKS!";
                    d.message = StringManager.Instance.get("DIALOG_PURCHASE_PREMIUM01");
                    d.buttonTypes = new DialogManager.BUTTON_TYPE[]{
                        DialogManager.BUTTON_TYPE.OK
                    };
                    common.dialog.add (d);
                } else if(type == DialogManager.BUTTON_TYPE.RETRY){
                    common.point.gainPoint(500);
                    this.movieRewardOpen();
                } else if(type == DialogManager.BUTTON_TYPE.REVIEW){
                    SaveWrapper.deleteAll();
                }
            };

            common.dialog.add (dialog);
        }
    }
}
