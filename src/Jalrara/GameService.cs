/*
 * Runs the app's lifecycle and the shared play flags. Awake sets the frame rate, starts analytics,
 * ranking auth and audio, clears local notifications, blocks play and enters LOADING. Start finds
 * CommonClasses and JalraraClasses, does first-boot and version bookkeeping, bumps the saved boot
 * counter, and starts in LOAD mode when a previous session was left unfinished. Update does
 * per-frame work only in PLAYING. The static fields is_avalable, is_escape_clickable, current_turn
 * and thingking_time are read and written from other classes. Pause and quit save progress, and a
 * server notice is fetched after a delay.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using ObroLin;
using Sick;

namespace Jalrara {
	/// <summary>
	/// The GameService.
	/// </summary>
	public class GameService : Tack.SingletonMonoBehaviour<GameService> {



		//--------------------------------------------------
		public enum STATE {
			NONE,
			LOADING,

			PLAYING,
			GAMEOVER
		};

		public enum BOOT {
			INIT,
			LOAD,
		};

		private CommonClasses common;
		private JalraraClasses jalrara;

		/// <summary>
		/// Seconds spent playing, counted by _updatePlaying only while is_avalable is true; nothing
		/// in this class resets it.
		/// </summary>
		public static int thingking_time = 0;
		public static bool is_avalable;
		public static bool is_escape_clickable;
		public static int current_turn = 0;

		private float update_interval_count = 0.0f;
		private readonly float UPDATE_INTERVAL_SEC = 1f;

		/// <summary>
		/// Static so other classes can read it. Only PLAYING causes per-frame work, and LOADING
		/// changes what _saveOnQuit writes.
		/// </summary>
		public static STATE state { get; private set; }
		public BOOT boot { get; private set; }

		private bool is_started = false;
		private bool is_tutorial_done = false;
		public static int boot_count = 0;
		/// <summary>
		/// The getter reads the saved value every time, and the setter also caches it in
		/// boot_count. So boot_counter++ reads the stored count, adds one and writes it back: on a
		/// fresh install 0 becomes 1.
		/// </summary>
		public static int boot_counter {
			get { return SaveWrapper.getInt(KeyDefine.BOOT_COUNT, 0); }
			set { boot_count = value; SaveWrapper.setInt(KeyDefine.BOOT_COUNT, value); }
		}
		private bool is_thinking_saved = false;





		/////////////////////////////////////////////////

		private void _debug() {
			if(Define.DEBUG_MODE) {
				Debug.LogWarning("Debug Start --");

				Debug.LogWarning("Debug End --");
			}
		}

		private void Awake() {
			Debug.Log("Awake Start --");

			_debug();
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 60;
			Tack.GoogleAnalyticsService.Instance.init();
			RankingUtility.Auth();

			// 予め初期化しておく
			AudioManager am = AudioManager.Instance;
			Notification.ResetAllLocalNotifications();

			changeAvalableState(false);
			changeState(STATE.LOADING);

			Debug.Log("Awake End --");
		}

		private void Start() {
			common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
			jalrara = GameObject.Find("JalraraClasses").transform.GetComponent<JalraraClasses>();
			common.indicator.start();

			// Order matters here. _firstBootSetting must run before boot_counter++ because it
			// tests for 0. On first boot it also writes CURRENT_VERSION, so the _versionCheck that
			// follows finds no change and backs nothing up.
			_firstBootSetting();
			_versionCheck();
			boot_counter++;

			// IS_GAME_UNFINISHED is written by _saveOnQuit when the app pauses or quits during
			// LOADING.
			boot = SaveWrapper.getBool(KeyDefine.IS_GAME_UNFINISHED) ? BOOT.LOAD : BOOT.INIT;

			ADService.Instance.initAD();
			_createVendorPrefabs();

			common.score.updateRanking();
			common.start.start(boot);

			GameUtil.Instance.wait(3f, () => {
				common.network.refreshConfig();
				_serverNotice(); // ネットワーク疎通を待機するためwaitして遅延実行
			});
		}

		private void _createVendorPrefabs() {
			Instantiate(Resources.Load("Prefab/Vendors/TweetSharer"), new Vector3(0, 0, 0), Quaternion.identity);
			Instantiate(Resources.Load("Prefab/Vendors/PushNotificationManager"), new Vector3(0, 0, 0), Quaternion.identity);
		}

		private void Update() {
			switch (state) {
				case STATE.PLAYING:
					_updatePlaying();
					break;
			}

		}
		//--------------------------------------------------






		//--------------------------------------------------
		public void retry() {

			changeAvalableState(false);

			reset();

			common.ui.reset();
			common.play.reset();
			common.score.reset();
			common.pmanager.reset();
			jalrara.panel.reset();
			jalrara.deck.reset();
			jalrara.foundation.reset();

			// Deals the first cards only after every component has been reset.
			jalrara.deck.firstServe();
		}

		private void reset() {
			current_turn = 0;
			// Posting here tells observers that the turn is back to 0.
			_notifyTurn();
		}

		public void gameover() {
			// 最後の山札がひっくり返る挙動を見せるためディレイ
			GameUtil.Instance.wait(0.5f, ()=>{
				common.ui.resultOpen();
			});
		}

		//--------------------------------------------------





		#region ゲーム制御


		/// <summary>
		/// プレイ可否のステータス変更.
		/// </summary>
		public static void changeAvalableState(bool is_avalable, bool is_movable=false) {
			// プレイ可の場合パネル操作も可
			if (is_avalable) { is_movable = true; }

			// The parameter hides the static field of the same name, so the class-qualified name
			// is needed. Because availability forces is_movable to true, only (false, true) gives
			// a blocked game with movable panels.
			GameService.is_avalable = is_avalable;
			PanelManager.is_movable = is_movable;						// パネル操作有無
			is_escape_clickable = is_avalable;				// エスケープキー押下可否
		}
		#endregion



		#region バージョン制御

		/// <summary>
		/// 初回起動で必要な設定を行う.
		/// </summary>
		private void _firstBootSetting() {
			if(boot_counter == 0) {
				Debug.Log("初回起動");
				SaveWrapper.setString(KeyDefine.FIRST_VERSION, Define.BUNDLE_VERSION);
				SaveWrapper.setString(KeyDefine.CURRENT_VERSION, Define.BUNDLE_VERSION);
				SaveWrapper.setBool(KeyDefine.BGM_ON, true);
				SaveWrapper.setBool(KeyDefine.SOUND_ON, true);
				SaveWrapper.setBool(KeyDefine.IS_NOT_FIRST_BOOT, true);
			}
		}

		/// <summary>
		/// バージョンアップ時想定の処理.
		/// </summary>
		private void _versionCheck() {
			// On a version change, the review flag is cleared and the best score is backed up
			// under a key ending in the old version string. CURRENT_VERSION is updated last,
			// because the backup key is built from the old value.
			if(Define.BUNDLE_VERSION != SaveWrapper.getString(KeyDefine.CURRENT_VERSION)) {
				SaveWrapper.setBool(KeyDefine.REVIEW_DONE, false);
				BackupClass.saveVersionBestScore(KeyDefine.BUCKUP_BEST_SCORE_VER_ + SaveWrapper.getString(KeyDefine.CURRENT_VERSION), SaveWrapper.getInt(KeyDefine.BEST_SCORE));
				SaveWrapper.setString(KeyDefine.CURRENT_VERSION, Define.BUNDLE_VERSION);
			}
		}


		#endregion

		#region アプリケーション制御


		//--------------------------------------------------
		private void _updatePlaying() {

			// 考えた時間を加算
			if (!is_avalable) { return; }
			// Leftover time is dropped when the count passes one second. At 60 fps each frame adds
			// about 0.0167, so the count exceeds 1 on the 61st frame. Counted seconds therefore
			// run slightly behind real time.
			update_interval_count += Time.deltaTime;
			if (update_interval_count > UPDATE_INTERVAL_SEC) {
				thingking_time++;
				update_interval_count = 0.0f;
			}

			// メニュー系
			if (!is_escape_clickable) { return; }

			_escapeQuitCheck();
		}

		private void _escapeQuitCheck() {
			// Input.GetKey stays true for every frame the key is held. Clearing both flags first
			// makes _updatePlaying return early next frame, so appQuit is called once.
			if (!GameUtil.isAndroid()) { return; }

			// 戻るキー押下した際
			if (Input.GetKey(KeyCode.Escape)) {
				is_avalable = false;
				is_escape_clickable = false;
				common.ui.appQuit();
			}
		}

		private void _updateMenu() {
			if(!is_escape_clickable) { return; }
			// 戻るキー押下した際
			if (GameUtil.isAndroid() && Input.GetKey(KeyCode.Escape)) {
				is_escape_clickable = false;
			}
		}
		//--------------------------------------------------




		public void quit() {
			Application.Quit();
		}

		void OnApplicationPause(bool pauseStatus) {
			// Pausing saves progress. Resuming clears notifications again and checks the free gift
			// after 0.5 seconds.
			if(pauseStatus) {
				Debug.Log("OnApplicationPause : 一時停止");
				_saveOnQuit();
			} else {
				Debug.Log("OnApplicationPause : 再開");
				Notification.ResetAllLocalNotifications();
				GameUtil.Instance.wait(0.5f, () => {
					common.gift.checkTimeFreeGift();
				});
			}
		}

		void OnApplicationQuit() {
			Debug.Log("終了");
			_saveOnQuit();
		}

		private void _saveOnQuit() {
			// ローディング中である場合
			if (state == STATE.LOADING) {
				// During loading only this flag is saved, so the next Start chooses BOOT.LOAD.
				// Otherwise saving is handed to the start component.
				SaveWrapper.setBool(KeyDefine.IS_GAME_UNFINISHED, true);
			} else {
				Debug.Log("途中までをセーブします");
				common.start.save(BOOT.LOAD);
			}

			// 最後に実行したいことをここに行う
			LocalNotification.Instance.commonExec();
		}

		#endregion




		// State change
		//
		public void changeState(STATE s) {
			state = s;
		}


		///////////////////
		///
		/// アプリ固有情報
		///
		///////////////////

		/// <summary>
		/// サーバーの通知.
		/// </summary>
		private void _serverNotice() {
			// 一回以上対戦した後実施する
			if (!SaveWrapper.getBool(KeyDefine.IS_FIRST_GESTURE_END, false)) { return; }
			// The observer is registered under the name of the callback method below before the
			// request is sent.
			NotificationCenter.DefaultCenter.AddObserver(this, "onServerNotifyModel");
			ServerNotifyModel model = UnityEngine.Object.FindObjectOfType<ServerNotifyModel>();
			ServerNotifyModel.Request req = new ServerNotifyModel.Request();
			req.app_id = Define.URL_SCHEME;
			req.api_url = Define.NETWORK_CONFIG_URL;
			model.request(req);
		}

		/// <summary>
		/// サーバー情報取得後コールバック.
		/// </summary>
		/// <param name="n"></param>
		private void onServerNotifyModel(NotificationCenter.Notification n) {
			ServerNotifyModel.Response res = (ServerNotifyModel.Response)n.data["response"];
			// Each notice id has its own saved display counter, capped by show_count. With
			// show_count 2, the first two responses for an id show a dialog and later ones return.
			// With show_count 0, the notice never shows.
			string status_name = KeyDefine.SERVER_NOTICE_ID_ + res.id;
			int upper_limit = res.show_count; // id別の上限回数
			int current_showed_count = SaveWrapper.getInt(status_name, 0);

			// 上限回数を超えていた場合
			if (current_showed_count >= upper_limit) {
				return;
			}

			current_showed_count++;
			SaveWrapper.setInt(status_name, current_showed_count);

			// お知らせを作成する
			if (res != null) {
				DialogManager.Param dp = DialogManager.createParam();
				dp.title = res.title;
				dp.message = res.message;
				dp.buttonTypes = new DialogManager.BUTTON_TYPE[] { res.ok_button, res.cancel_button };
				// Index 1 is res.cancel_button in the array above. Only the ok button opens
				// res.url.
				dp.cancel_index = 1;
				dp.callback = (DialogManager.BUTTON_TYPE type) => {
					if (type == res.ok_button) {
						Application.OpenURL(res.url);
					}
				};
				common.dialog.add(dp);
			}
		}

		///////////////////////////
		///
		/// commonEvent
		///
		///////////////////////////



		/// <summary>
		/// ターン経過をインクリメント.
		/// </summary>
		public void incrementCurrentTurn() {
			// Each increment posts onTurnChange, just as reset does for turn 0.
			current_turn++;
			_notifyTurn();
		}

		/// <summary>
		/// ターンの変更を通知する.
		/// </summary>
		private void _notifyTurn() {
			NotificationCenter.DefaultCenter.PostNotification(this, "onTurnChange");
		}
	}
}
