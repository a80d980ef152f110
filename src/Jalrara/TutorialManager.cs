/*
 * Drives the game's one-time tutorial, hint and achievement dialogs from notifications and saved
 * flags. Start resolves shared components, loads the hand and arrow prefabs, registers four
 * notification handlers and caches saved progress. onTutorial, onTurnChangeForTutorial, onPanelFix
 * and onGiftOpen then route to private helpers. Most helpers first check a SaveWrapper flag or
 * counter, show their dialog only on the first qualifying event and record that they did, so
 * repeats stay silent across sessions. Dialogs mostly go through _displayDialog, whose per-dialog
 * delays stagger several dialogs raised by the same event.
 */
using UnityEngine;

namespace Jalrara {
	public class TutorialManager : MonoBehaviour {
		/// <summary>
		/// common supplies the ui, dialog, sound and indicator objects that the helpers below call
		/// into.
		/// </summary>
		private CommonClasses common;
		private JalraraClasses  jalrara;

		/// <summary>
		/// Base wait in seconds before a dialog appears, which helpers offset. For example, 1.5 - 1
		/// = 0.5 s for hints and wild discovery, and 1.5 + 1 = 2.5 s for the third match tier.
		/// </summary>
		private float BASE_DURATION = 1.5f;

		/// <summary>
		/// Event kinds read from the "type" entry of an onTutorial notification. HINT_THREE_MATCH
		/// and HINT_FIVE_MATCH are also chosen internally by onTurnChangeForTutorial.
		/// </summary>
		public enum TYPE {
			NONE                       ,
			FIRST_HAND_GESTURE_START   ,
			FIRST_HAND_GESTURE_END     ,
			HINT_THREE_MATCH           ,
			HINT_FIVE_MATCH            ,
			HINT_NINE_MATCH            ,
			HINT_CONNECT_MATCH         ,
			INFO_REVIEW                ,
			INFO_PURCHASE              ,
			HINT_FIRST_STAR_PUSH       ,
			// wow のダイアログ。
			WOW_FIND_WILD              ,
			WOW_NEW_LEVEL              ,
			WOW_MULTI_MATCH_BY_NORMAL  ,
			WOW_MULTI_MATCH_BY_WILD    ,
			WOW_MULTI_MATCH_BY_SECRET4 ,
			WOW_MAX_SCORE              ,
		}

		private GameObject handPrefab;
		private GameObject arrowPrefab;

		private GameObject tutorialObjects;

		/// <summary>
		/// Set when the saved play count at startup is 2 or more, so _isFirstPlay can answer false
		/// without a save lookup.
		/// </summary>
		private bool is_first_game_finished;
		private int  play_count_when_app_ran;

		/// <summary>
		/// Mirrors the saved IS_FOUND_WILD flag so _wowFindWild can return without reading the
		/// save.
		/// </summary>
		private bool is_wild_found;
		/// <summary>
		/// Highest level already celebrated. _wowNewLevel compares against it and keeps it in step
		/// with the saved MAX_LEVEL.
		/// </summary>
		private int  max_level;
		// Normal, Wild でマッチしたかをカウント。全てマッチさせた場合。
		private bool is_normal_all_matched;
		private bool is_wild_all_matched;

		// turn 連動に使う。
		private int displayed_turn = 0;

		/// <summary>
		/// Hand and arrow instances created by _gestureStart, valid only while is_hand_displaying
		/// is true. _gestureEnd deletes them through their components.
		/// </summary>
		private GameObject hand;
		private GameObject arrow;
		private bool       is_hand_displaying;

		/// <summary>
		/// Looks up the CommonClasses and JalraraClasses components by scene object name and
		/// registers four notification names, each matching a handler method below. Saved progress
		/// is read once here, and a play count of 2 or more marks the first game as finished.
		/// </summary>
		private void Start() {
			this.common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
			this.jalrara  = GameObject.Find("JalraraClasses" ).transform.GetComponent<JalraraClasses>();

			this.handPrefab  = (GameObject)Resources.Load("Prefab/Tutorial/Hand");
			this.arrowPrefab = (GameObject)Resources.Load("Prefab/Tutorial/Arrow");

			this.tutorialObjects = GameObject.Find("TutorialObjects");

			NotificationCenter.DefaultCenter.AddObserver(this, "onTutorial");
			NotificationCenter.DefaultCenter.AddObserver(this, "onPanelFix");
			NotificationCenter.DefaultCenter.AddObserver(this, "onTurnChangeForTutorial");
			NotificationCenter.DefaultCenter.AddObserver(this, "onGiftOpen");

			this.max_level        = SaveWrapper.getInt(KeyDefine.MAX_LEVEL);
			this.play_count_when_app_ran = SaveWrapper.getInt(KeyDefine.PURE_PLAY_COUNT);
			if (this.play_count_when_app_ran >= 2 ) {
				this.is_first_game_finished = true;
			}

			this.is_wild_found = SaveWrapper.getBool(KeyDefine.IS_FOUND_WILD, false);
			// ここで取得時のみ、チェック処理を入れる。うーむ。気持ち悪い。
			this.is_normal_all_matched = this._isNormalAllMatched();
			this.is_wild_all_matched   = this._isWildAllMatched();

		}

		//------------------------------------------------------------------------
		// private

		private void onTurnChangeForTutorial() {

			// Turn is counted from 1 as current_turn + 1. Turn 1 also resets displayed_turn, so a
			// new game's turns 3 and 13 are not skipped because of the previous game's value.
			// Turns 3 and 13 act once per displayed_turn value even if the notification repeats,
			// and other turns do nothing.
			TYPE  next = TYPE.NONE;
			int   turn = GameService.current_turn + 1;
			if (turn == 1) {
				this.displayed_turn = 1;
				GameService.changeAvalableState(false, false);
				next = TYPE.HINT_THREE_MATCH;
			} else if (turn == 3) {
				if (this.displayed_turn == 3 ) { return; }
				this.displayed_turn = 3;
				// Turn 3 only switches the next-panel hint UI and shows no dialog.
				this.common.ui.switchNextPanelHint(false);
				return;
			} else if (turn == 13) {
				if (this.displayed_turn == 13 ) { return; }
				this.displayed_turn = 13;
				GameService.changeAvalableState(false, false);
				next = TYPE.HINT_FIVE_MATCH;
			} else {
				return;
			}
			// For turn 13 the three five-match pages are queued in order 1, 2, 3, each with the
			// same 0.5 s delay from _hintMatch.
			switch(next) {
			case TYPE.HINT_THREE_MATCH:
				_hintMatch(3, 1);
				break;
			case TYPE.HINT_FIVE_MATCH:
				this._hintMatch(5, 1);
				this._hintMatch(5, 2);
				this._hintMatch(5, 3);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Fires on every panel fix. _gestureEnd ignores calls when no hand is shown, so only the
		/// first fix after _gestureStart removes it.
		/// </summary>
		private void onPanelFix(NotificationCenter.Notification n) {
			this._gestureEnd();
		}

		/// <summary>
		/// Order matters: _permitNotification checks IS_DISPLAYED_HINT_FIRST_STAR before _hintStar
		/// sets it. The permission prompt is therefore offered only on the call that also shows the
		/// first star hint.
		/// </summary>
		private void onGiftOpen() {
			this._permitNotification();
			this._hintStar();
		}

		private void _permitNotification() {
			if (SaveWrapper.getBool(KeyDefine.IS_DISPLAYED_HINT_FIRST_STAR, false)) { return; }

			DialogManager.Param p = DialogManager.createParam();
			p.title       = "INFO";
			p.message     = StringManager.Instance.get("DIALOG_NOTIFICATION_PERMISSION");
			p.buttonTypes = new DialogManager.BUTTON_TYPE[]{
				DialogManager.BUTTON_TYPE.OK ,
				DialogManager.BUTTON_TYPE.CANCEL
			};
			p.cancel_index = 1;
			// OK asks the platform for notification permission and saves availability as true. Any
			// other button, including the cancel at cancel_index 1, saves false. Either way a
			// single-button ON or OFF confirmation follows.
			p.callback    = ((DialogManager.BUTTON_TYPE type) => {
				DialogManager.Param q = DialogManager.createParam();
				if (type == DialogManager.BUTTON_TYPE.OK) {
					Sick.LocalNotification.Instance.showPermissionDialog();
					SaveWrapper.setBool(KeyDefine.IS_LOCAL_NOTIFICATION_AVAILABLE, true);
					q.title       = "ON";
					q.message     = StringManager.Instance.get("DIALOG_NOTIFICATION_ON");
				} else {
					SaveWrapper.setBool(KeyDefine.IS_LOCAL_NOTIFICATION_AVAILABLE, false);
					q.title       = "OFF";
					q.message     = StringManager.Instance.get("DIALOG_NOTIFICATION_OFF");
				}
				q.buttonTypes = new DialogManager.BUTTON_TYPE[]{
					DialogManager.BUTTON_TYPE.OK
				};
				common.dialog.add(q);
			});

			// 常時は decorate が 0.3秒なので、0.5秒後に出現。
			GameUtil.Instance.wait(0.5f, () => {
				// Added directly rather than through _displayDialog, so no indicator runs and
				// availability is not changed.
				common.dialog.add(p);
			});

		}

		/// <summary>
		/// Reads "type" and "val" from the notification data, while "level" is optional and
		/// defaults to 1 when null. Example: a normal multi-match with val 7 at level 2, wild not
		/// yet found and both tiers new queues dialogs at 0.5 s (wild), 1.3 s (connect) and 2.0 s
		/// (bonus).
		/// </summary>
		private void onTutorial(NotificationCenter.Notification n) {
			TYPE  t         = (TYPE)n.data["type"];
			int   val       = (int)n.data["val"];
			int   level     = 1;
			if (n.data["level"] != null) {
				level     = (int)n.data["level"];
			}

			switch(t) {
			case TYPE.FIRST_HAND_GESTURE_START:
				this._gestureStart();
				break;

			case TYPE.INFO_REVIEW:
				_infoReview();
				break;
			case TYPE.INFO_PURCHASE:
				_infoPurchase();
				break;

			// 複数パターンで有効。
			case TYPE.WOW_MULTI_MATCH_BY_NORMAL:
				// _wowFindWild(2) goes first in each multi-match case and returns at once after
				// the wild has been found, so it adds a dialog only the first time.
				this._wowFindWild(2);
				this._wowNewNormalConnect(val, level);
				this._wowNormalMatch(val);
				break;
			case TYPE.WOW_MULTI_MATCH_BY_WILD:
				this._wowFindWild(2);
				this._wowNewWildConnect(val, level);
				this._wowWildMatch(val);
				break;
			case TYPE.WOW_MULTI_MATCH_BY_SECRET4:
				this._wowFindWild(2);
				this._wowSecretMatch();
				break;

			case TYPE.WOW_NEW_LEVEL:
				this._wowNewLevel(val);
				break;
			case TYPE.WOW_FIND_WILD:
				this._wowFindWild(val);
				break;

			case TYPE.WOW_MAX_SCORE:
				this._wowMaxScore(val);
				break;

			case TYPE.HINT_CONNECT_MATCH:
				// Connect hints use the code 105 in _hintMatch. Neither this hint nor the
				// nine-match one has a saved once-only check.
				this._hintMatch(105);
				break;
			case TYPE.HINT_NINE_MATCH:
				this._hintMatch(9);
				break;
			default:
				break;
			}
		}

		//------------------------------------------------------------------------
		// info
		//------------------------------------------------------------------------

		// レビューダイアログは openや startReview など指定時に、別クラスで出す。
		private void _infoReview() {
			// If a review was already done, availability is switched back on and nothing is shown.
			// Otherwise the review UI opens after BASE_DURATION, without _displayDialog's
			// indicator.
			if (SaveWrapper.getBool(KeyDefine.REVIEW_DONE, false)) {
				// レビューしていれば、非表示。
				GameService.changeAvalableState(true, false);
				return;
			}

			GameUtil.Instance.wait(BASE_DURATION, () => {
				common.ui.openReview();
			});
		}

		/// <summary>
		/// Follows the same pattern as _infoReview for the remove-ads purchase. It is skipped once
		/// bought; otherwise an OK/CANCEL offer is shown where only OK opens the purchase screen.
		/// </summary>
		private void _infoPurchase() {
			if (SaveWrapper.getBool(KeyDefine.IS_PURCHASED_REMOVE_ADS, false)) {
				// すでに購入後は、非表示。
				GameService.changeAvalableState(true, false);
				return;
			}
			float delay = BASE_DURATION;
			DialogManager.Param dialog = DialogManager.createParam();
			dialog.title       = "INFO";
			dialog.message     = StringManager.Instance.get("DIALOG_SALES_PREMIUM_PURCHASE");
			dialog.buttonTypes = new DialogManager.BUTTON_TYPE[]{
				DialogManager.BUTTON_TYPE.OK ,
				DialogManager.BUTTON_TYPE.CANCEL
			};
			dialog.callback    = ((DialogManager.BUTTON_TYPE type) => {
				if (type == DialogManager.BUTTON_TYPE.OK) {
					this.common.ui.purchaseOpen();
				}
			});
			this._displayDialog(dialog, delay);
		}

		//------------------------------------------------------------------------
		// hint
		//------------------------------------------------------------------------

		// first star の start button で HINT ダイアログ を割り込ませる。一度だけ。
		private void _hintStar() {
			// The flag is saved before the dialog is queued, so a second call during the 1 s wait
			// already returns early.
			if (SaveWrapper.getBool(KeyDefine.IS_DISPLAYED_HINT_FIRST_STAR, false)) {
				return;
			}
			SaveWrapper.setBool(KeyDefine.IS_DISPLAYED_HINT_FIRST_STAR, true);

			DialogManager.Param p = DialogManager.createParam();
			p.title           = "HINT";
			p.image_path      = "tutorial/hint_star_push";
			p.message         = StringManager.Instance.get("DIALOG_TUTORIAL_HINT_STAR01");
			p.buttonTypes     = new DialogManager.BUTTON_TYPE[]{
				DialogManager.BUTTON_TYPE.OK
			};
			// Only OK exists, so any close runs this callback. After 1 s the UI re-renders, the
			// star button sound plays and the button spins, then is switched off when the spin
			// completes.
			p.callback        = ((DialogManager.BUTTON_TYPE type) => {
				// ダイアログが消えてからが良いので、1 秒。
				GameUtil.Instance.wait(1, () => {
					common.ui.render();
					common.sound.button("star_button");
					common.ui.starButtonRotate(true, () => {
						common.ui.starButtonOff();
					});
				});
			});
			GameUtil.Instance.wait(1, () => {
				common.dialog.add(p);
			});
		}

		//------------------------------------------------------------------------
		// wow
		//------------------------------------------------------------------------

		//------------------------------------------------------------------------
		private void _wowFindWild(int level = 1) {
			// ワイルドを発見済みだが、レベル開始時に再度呼ばれてしまう。
			if (this.is_wild_found) { return; }
			// Delay is 1.5 - 1 = 0.5 s, the earliest of the wow dialogs. Both the saved flag and
			// the cached field are set right after queuing, so later multi-match events skip this.
			float delay = BASE_DURATION - 1;
			DialogManager.Param dialog = DialogManager.createParam();
			dialog.title       = "WOW!";
			dialog.image_path  = "tutorial/wow_find_wild";
			dialog.message     = StringManager.Instance.get("DIALOG_TUTORIAL_FIND_WILD01");
			dialog.buttonTypes = new DialogManager.BUTTON_TYPE[]{
				DialogManager.BUTTON_TYPE.OK
			};
			this._displayDialog(dialog, delay);

			SaveWrapper.setBool(KeyDefine.IS_FOUND_WILD, true);
			this.is_wild_found = true;
		}

		//------------------------------------------------------------------------
		private void _wowNewLevel(int level) {
			// 経験済みレベルの場合、表現しない。
			if (this.max_level >= level) { return; }

			// Only a level above the highest seen counts: with max_level 3, level 4 shows the
			// dialog and stores 4, while level 3 or lower returns. The level is passed as a string
			// argument to the localized message.
			string l  = level.ToString();
			float  delay = BASE_DURATION;
			DialogManager.Param dialog = DialogManager.createParam();
			dialog.title       = "WOW!";
			dialog.message     = StringManager.Instance.get("DIALOG_ACHIEVEMENT_LEVEL", l);
			dialog.buttonTypes = new DialogManager.BUTTON_TYPE[]{
				DialogManager.BUTTON_TYPE.OK
			};
			this._displayDialog(dialog, delay);

			SaveWrapper.setInt(KeyDefine.MAX_LEVEL, level);
			this.max_level = level;
		}

		//------------------------------------------------------------------------
		private bool _isFirstPlay() {
			// True only while the cached flag is unset and the saved play count is still below 2.
			// The count is read again here because the cached flag reflects only the value at
			// Start.
			if (this.is_first_game_finished) {
				return false;
			}

			int pc = SaveWrapper.getInt(KeyDefine.PURE_PLAY_COUNT);
			if (pc >= 2) {
				return false;
			}

			return true;
		}

		//------------------------------------------------------------------------
		// first
		//------------------------------------------------------------------------

		private void _gestureStart() {
			// Never shows again once IS_FIRST_GESTURE_END is saved. Otherwise it spawns a
			// repeating hand animation between FIRST_DOWN and FIRST_UP and an upward arrow under
			// TutorialObjects.
			if (SaveWrapper.getBool(KeyDefine.IS_FIRST_GESTURE_END)) { return; }
			this.is_hand_displaying = true;

			this.hand   = GameObject.Instantiate(this.handPrefab);
			this.hand.transform.parent = this.tutorialObjects.transform;
			this.hand.transform.GetComponent<TutorialHand>().set(
				TutorialHand.POSITION.FIRST_DOWN,
				TutorialHand.POSITION.FIRST_UP,
				true // is_repeat
			);

			this.arrow = GameObject.Instantiate(this.arrowPrefab);
			this.arrow.transform.parent = this.tutorialObjects.transform;
			this.arrow.transform.GetComponent<TutorialArrow>().set(
				TutorialArrow.POSITION.FIRST_UP,
				TutorialArrow.DIRECTION.TOP
			);
		}

		/// <summary>
		/// Clears is_hand_displaying before saving the flag, so panel fixes after the first are
		/// ignored.
		/// </summary>
		private void _gestureEnd() {
			if (!this.is_hand_displaying) { return; }

			this.hand.transform.GetComponent<TutorialHand>().delete();
			this.arrow.transform.GetComponent<TutorialArrow>().delete();

			this.is_hand_displaying = false;

			SaveWrapper.setBool(KeyDefine.IS_FIRST_GESTURE_END, true);
		}

		//------------------------------------------------------------------------
		private void _hintMatch(int match_count, int index = 1) {
			// All hints share a 0.5 s delay. The three-match hint appears only on a first play.
			// The five-match pages stop once a five normal match has been saved.
			float delay = BASE_DURATION - 1;

			string message = null;
			string image_path = null;

			switch(match_count) {
			case 3:
				// hint
				if (!this._isFirstPlay()) { return; }
				message = StringManager.Instance.get("DIALOG_TUTORIAL_THREE_MATCH01");
				image_path = "tutorial/hint_three_match";
				break;
			case 5:
				// hint
				if (SaveWrapper.getBool(KeyDefine.IS_NORMAL_MATCHED_5, false)) { return; }
				switch(index) {
				case 1:
					message = StringManager.Instance.get("DIALOG_TUTORIAL_FIVE_MATCH01");
					image_path = "tutorial/hint_five_match03";
					break;
				case 2:
					message = StringManager.Instance.get("DIALOG_TUTORIAL_FIVE_MATCH02");
					image_path = "tutorial/hint_five_match01";
					break;
				case 3:
					message = StringManager.Instance.get("DIALOG_TUTORIAL_FIVE_MATCH03");
					image_path = "tutorial/hint_five_match02";
					break;
				}
				break;
			case 9:
				// hint
				message = StringManager.Instance.get("DIALOG_TUTORIAL_NINE_MATCH01");
				image_path = "tutorial/hint_nine_match";
				break;
			// これ以外は、hint
			case 105:
				message = StringManager.Instance.get("DIALOG_TUTORIAL_WILD_MATCH01");
				image_path = "tutorial/hint_connect_match";
				break;
			}

			DialogManager.Param dialog = DialogManager.createParam();
			dialog.title           = "HINT";
			dialog.message         = message;
			dialog.image_path      = image_path;
			dialog.buttonTypes     = new DialogManager.BUTTON_TYPE[]{
				DialogManager.BUTTON_TYPE.OK
			};
			this._displayDialog(dialog, delay);
		}

		//------------------------------------------------------------------------
		private void _wowNewNormalConnect(int match_count, int level = 1) {
			// Each connect is counted per size and level in its own saved key, built by appending
			// the level string to the key prefix. The dialog shows only when that count has just
			// become 1. Delays are then shortened by 0.7 s: 0.8 s for 5, 1.3 s for 7 and 1.8 s for
			// 9.
			float delay = BASE_DURATION;
			string l = level.ToString();
			switch (match_count) {
			case 5:
				SaveWrapper.incrementInt(KeyDefine.COUNT_NORMAL_CONNECTED_5_LEVEL_+ l);
				if (SaveWrapper.getInt(KeyDefine.COUNT_NORMAL_CONNECTED_5_LEVEL_+ l) > 1) { return; }
				delay = BASE_DURATION;
				break;
			case 7:
				SaveWrapper.incrementInt(KeyDefine.COUNT_NORMAL_CONNECTED_7_LEVEL_+ l);
				if (SaveWrapper.getInt(KeyDefine.COUNT_NORMAL_CONNECTED_7_LEVEL_+ l) > 1) { return; }
				delay = BASE_DURATION + 0.5f;
				break;
			case 9:
				SaveWrapper.incrementInt(KeyDefine.COUNT_NORMAL_CONNECTED_9_LEVEL_+ l);
				if (SaveWrapper.getInt(KeyDefine.COUNT_NORMAL_CONNECTED_9_LEVEL_+ l) > 1) { return; }
				delay = BASE_DURATION + 1f;
				break;
			}
			string m = match_count.ToString();
			DialogManager.Param dialog = DialogManager.createParam();
			dialog.title       = "WOW!";
			dialog.message     = StringManager.Instance.get("DIALOG_ACHIEVEMENT_NORMAL_CONNECT", l, m);
			dialog.buttonTypes = new DialogManager.BUTTON_TYPE[]{
				DialogManager.BUTTON_TYPE.OK
			};
			this._displayDialog(dialog, delay - 0.7f); // ルールはろくにみないよねえ、多い。
		}

		//------------------------------------------------------------------------
		private void _wowNewWildConnect(int match_count, int level = 1) {
			// Uses the same counting as _wowNewNormalConnect for wild sizes 3, 5 and 7, giving
			// delays of 0.8, 1.3 and 1.8 s.
			float delay = BASE_DURATION;
			string l = level.ToString();
			switch (match_count) {
			case 3:
				SaveWrapper.incrementInt(KeyDefine.COUNT_WILD_CONNECTED_3_LEVEL_+ l);
				if (SaveWrapper.getInt(KeyDefine.COUNT_WILD_CONNECTED_3_LEVEL_+ l) > 1) { return; }
				delay = BASE_DURATION;
				break;
			case 5:
				SaveWrapper.incrementInt(KeyDefine.COUNT_WILD_CONNECTED_5_LEVEL_+ l);
				if (SaveWrapper.getInt(KeyDefine.COUNT_WILD_CONNECTED_5_LEVEL_+ l) > 1) { return; }
				delay = BASE_DURATION + 0.5f;
				break;
			case 7:
				SaveWrapper.incrementInt(KeyDefine.COUNT_WILD_CONNECTED_7_LEVEL_+ l);
				if (SaveWrapper.getInt(KeyDefine.COUNT_WILD_CONNECTED_7_LEVEL_+ l) > 1) { return; }
				delay = BASE_DURATION + 1f;
				break;
			}
			string m = match_count.ToString();
			DialogManager.Param dialog = DialogManager.createParam();
			dialog.title       = "WOW!";
			dialog.message     = StringManager.Instance.get("DIALOG_ACHIEVEMENT_WILD_CONNECT", l, m);
			dialog.buttonTypes = new DialogManager.BUTTON_TYPE[]{
				DialogManager.BUTTON_TYPE.OK
			};
			this._displayDialog(dialog, delay - 0.7f); // ルールはろくにみないよねえ、多い。
		}

		//------------------------------------------------------------------------
		private void _wowNormalMatch(int match_count) {
			// Skips everything when all three normal tiers were already done at startup. Each size
			// maps to a bonus count and delay; for example, 9 gives bonus 3 after 2.5 s. The
			// size's flag is then saved so the dialog shows once.
			if (this.is_normal_all_matched) { return; }

			int   bonus_count = 0;
			float delay = BASE_DURATION;
			switch(match_count) {
			case 5:
				if (SaveWrapper.getBool(KeyDefine.IS_NORMAL_MATCHED_5, false)) { return; }
				bonus_count = 1;
				delay = BASE_DURATION;
				SaveWrapper.setBool(KeyDefine.IS_NORMAL_MATCHED_5, true);
				break;
			case 7:
				if (SaveWrapper.getBool(KeyDefine.IS_NORMAL_MATCHED_7, false)) { return; }
				bonus_count = 2;
				delay = BASE_DURATION + 0.5f;
				SaveWrapper.setBool(KeyDefine.IS_NORMAL_MATCHED_7, true);
				break;
			case 9:
				if (SaveWrapper.getBool(KeyDefine.IS_NORMAL_MATCHED_9, false)) { return; }
				bonus_count = 3;
				delay = BASE_DURATION + 1f;
				SaveWrapper.setBool(KeyDefine.IS_NORMAL_MATCHED_9, true);
				break;
			}

			string m = match_count.ToString();
			string bonus_str = bonus_count.ToString();
			DialogManager.Param dialog = DialogManager.createParam();
			dialog.title     = "HINT";
			dialog.message   = StringManager.Instance.get("DIALOG_TUTORIAL_BONUS_NORMAL01", m, bonus_str);
			dialog.buttonTypes = new DialogManager.BUTTON_TYPE[]{
				DialogManager.BUTTON_TYPE.OK
			};
			this._displayDialog(dialog, delay);
		}

		//------------------------------------------------------------------------
		private void _wowWildMatch(int match_count) {
			// Wild counterpart: sizes 3, 5 and 7 give bonus 1, 2 and 3 after 1.5, 2.0 and 2.5 s,
			// each shown once through its saved flag.
			int   bonus_count = 0;
			float delay = BASE_DURATION;
			switch(match_count) {
			case 3:
				if (SaveWrapper.getBool(KeyDefine.IS_WILD_MATCHED_3, false)) { return; }
				bonus_count = 1;
				delay = BASE_DURATION;
				SaveWrapper.setBool(KeyDefine.IS_WILD_MATCHED_3, true);
				break;
			case 5:
				if (SaveWrapper.getBool(KeyDefine.IS_WILD_MATCHED_5, false)) { return; }
				bonus_count = 2;
				delay = BASE_DURATION + 0.5f;
				SaveWrapper.setBool(KeyDefine.IS_WILD_MATCHED_5, true);
				break;
			case 7:
				if (SaveWrapper.getBool(KeyDefine.IS_WILD_MATCHED_7, false)) { return; }
				bonus_count = 3;
				delay = BASE_DURATION + 1f;
				SaveWrapper.setBool(KeyDefine.IS_WILD_MATCHED_7, true);
				break;
			}

			string m = match_count.ToString();
			string bonus_str = bonus_count.ToString();

			DialogManager.Param dialog = DialogManager.createParam();
			dialog.title     = "HINT";
			dialog.message   = StringManager.Instance.get("DIALOG_TUTORIAL_BONUS_WILD01", m, bonus_str);
			dialog.buttonTypes = new DialogManager.BUTTON_TYPE[]{
				DialogManager.BUTTON_TYPE.OK
			};
			this._displayDialog(dialog, delay);

		}


		//------------------------------------------------------------------------

		private void _wowSecretMatch() {
			// シークレットマッチの発見。
			if (SaveWrapper.getBool(KeyDefine.IS_FOUND_SECRET4)) { return; }

			// ワイルドダイアログと同時に出す。

			// note: 特殊な処理。
			float delay = BASE_DURATION - 0.5f;

			// At 1.5 - 0.5 = 1.0 s this lands after the 0.5 s wild dialog queued by the same
			// SECRET4 event.
			DialogManager.Param dialog = DialogManager.createParam();
			dialog.title       = "WOW!";
			dialog.image_path  = "tutorial/wow_multi_match_secret4";
			dialog.message     = StringManager.Instance.get("DIALOG_TUTORIAL_SECRET_MATCH01");
			dialog.buttonTypes = new DialogManager.BUTTON_TYPE[]{
				DialogManager.BUTTON_TYPE.OK
			};
			this._displayDialog(dialog, delay);

			SaveWrapper.setBool(KeyDefine.IS_FOUND_SECRET4, true);
		}

		//------------------------------------------------------------------------
		private void _wowMaxScore(int score) {
		}


		//------------------------------------------------------------------------
		private void _displayDialog(DialogManager.Param p, float duration = 1) {
			// The indicator starts immediately and availability is turned off 0.1 s later. After
			// the duration the indicator stops and the dialog is added. Each call schedules its
			// own waits, so dialogs from one event appear in order of their durations rather than
			// call order.
			GameUtil.Instance.wait(0.1f, () => {
				GameService.changeAvalableState(false, false);
			});
			common.indicator.start();
			GameUtil.Instance.wait(duration, () => {
				common.indicator.stop();
				common.dialog.add(p);
			});
		}


		//------------------------------------------------------------------------
		private bool _isNormalAllMatched() {
			// True only when all three normal tier flags are saved; read once in Start.
			if (!SaveWrapper.getBool(KeyDefine.IS_NORMAL_MATCHED_5, false)) { return false; }
			if (!SaveWrapper.getBool(KeyDefine.IS_NORMAL_MATCHED_7, false)) { return false; }
			if (!SaveWrapper.getBool(KeyDefine.IS_NORMAL_MATCHED_9, false)) { return false; }
			return true;
		}

		/// <summary>
		/// Wild equivalent over tiers 3, 5 and 7, also read once in Start.
		/// </summary>
		private bool _isWildAllMatched() {
			if (!SaveWrapper.getBool(KeyDefine.IS_WILD_MATCHED_3, false)) { return false; }
			if (!SaveWrapper.getBool(KeyDefine.IS_WILD_MATCHED_5, false)) { return false; }
			if (!SaveWrapper.getBool(KeyDefine.IS_WILD_MATCHED_7, false)) { return false; }
			return true;
		}

	}
}
