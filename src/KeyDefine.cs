/*
 * Names the PlayerPrefs keys for boot tracking, game progress, saved boards, options, scores, ads,
 * backups and timers. Only the string values reach storage. A field can be renamed freely, but
 * changing a value makes the game look under a new key, so data saved earlier is no longer found
 * and the default comes back instead. The fields are static readonly, so their values are read
 * from this class at run time.
 */
using UnityEngine;

public class KeyDefine : MonoBehaviour {
    /*
        PlayerPrefs
    */
    // ゲーム関連
    public static readonly string FIRST_VERSION = "first_version";
    public static readonly string CURRENT_VERSION = "current_version";
    /// <summary>
    /// Every value in this class is distinct; a new key must not reuse one, or two settings would
    /// overwrite each other in the same slot.
    /// </summary>
    public static readonly string BOOT_COUNT = "boot_count_key";
    public static readonly string IS_NOT_FIRST_BOOT = "is_not_first_boot";
    public static readonly string FIRST_BOOT_DATE = "first_boot_date_key";
    public static readonly string REVIEW_DONE = "review_done";
    public static readonly string NETWORK_CONFIG = "network_config";
    /// <summary>
    /// Unlike its neighbours, this value ends in an underscore; if a suffix such as 3 is appended,
    /// it yields server_notice_id_3, which cannot collide with the fixed keys.
    /// </summary>
    public static readonly string SERVER_NOTICE_ID_ = "server_notice_id_";
    public static readonly string SELECTED_LANG = "selected_lang";

    public static readonly string IS_LOCAL_NOTIFICATION_AVAILABLE = "is_local_notification_available";
    public static readonly string IS_LOCAL_NOTIFICATION_REGISTERED = "is_local_notification_registered";

    /// <summary>
    /// Lookups match the stored text exactly, so each value must stay letter for letter as written,
    /// even where it does not mirror its field name.
    /// </summary>
    public static readonly string IS_GAME_STARTED = "is_game_stated";
    public static readonly string PLAY_START_DATE = "play_start_date_key";
    public static readonly string PLAY_END_DATE = "play_end_date_key";
    public static readonly string PURE_PLAY_COUNT = "pure_play_count";
    public static readonly string GOOD_PLAY_COUNT = "good_play_count";
    public static readonly string GAMEOVER_COUNT = "gameover_count";
    public static readonly string IS_PURCHASED_REMOVE_ADS = "is_purchased_remove_ads";
    public static readonly string IS_DISPLAYED_HINT_FIRST_STAR = "is_displayed_hint_first_star";
    public static readonly string IS_FOUND_WILD = "is_found_wild";
    public static readonly string IS_FOUND_SECRET4 = "is_found_secret4";
    public static readonly string MAX_LEVEL = "max_level";
    public static readonly string IS_NORMAL_MATCHED_5 = "is_normal_matched_5";
    public static readonly string IS_NORMAL_MATCHED_7 = "is_normal_matched_7";
    public static readonly string IS_NORMAL_MATCHED_9 = "is_normal_matched_9";
    public static readonly string IS_WILD_MATCHED_3 = "is_wild_matched_3";
    public static readonly string IS_WILD_MATCHED_5 = "is_wild_matched_5";
    public static readonly string IS_WILD_MATCHED_7 = "is_wild_matched_7";
    public static readonly string IS_FIRST_GESTURE_END = "is_first_gesture_end";
    /// <summary>
    /// These six count values also end in an underscore; appending a level number gives one key per
    /// level, for example count_wild_connected_3_level_12.
    /// </summary>
    public static readonly string COUNT_NORMAL_CONNECTED_5_LEVEL_ = "count_normal_connected_5_level_";
    public static readonly string COUNT_NORMAL_CONNECTED_7_LEVEL_ = "count_normal_connected_7_level_";
    public static readonly string COUNT_NORMAL_CONNECTED_9_LEVEL_ = "count_normal_connected_9_level_";
    public static readonly string COUNT_WILD_CONNECTED_3_LEVEL_ = "count_wild_connected_3_level_";
    public static readonly string COUNT_WILD_CONNECTED_5_LEVEL_ = "count_wild_connected_5_level_";
    public static readonly string COUNT_WILD_CONNECTED_7_LEVEL_ = "count_wild_connected_7_level_";

    /// <summary>
    /// The two panel values are underscore-ended like those above, while the keys after them are
    /// single fixed keys.
    /// </summary>
    public static readonly string SAVE_PANEL_ID_ = "save_panel_id_";
    public static readonly string SAVE_HAND_PANEL_ID_ = "save_hand_panel_id_";
    public static readonly string IS_GAME_UNFINISHED = "is_game_unfinished";
    public static readonly string LAST_CURRENT_TURN = "last_current_turn";
    public static readonly string LAST_PANEL_ID = "last_panel_id";
    public static readonly string LAST_CURRENT_SCORE = "last_current_score";
    public static readonly string LAST_POINT_COUNT = "last_point_count";
    public static readonly string NEXT_PANEL_COLOR = "next_panel_color";

    // オプション関連
    public static readonly string BGM_ON = "bgm_on";
    public static readonly string SOUND_ON = "sound_on";

    // スコア関連
    public static readonly string CURRENT_SCORE = "current_score";
    public static readonly string TOTAL_SCORE = "total_score";
    public static readonly string BEST_SCORE = "best_score";
    public static readonly string HIGH_TURN = "high_turn";
    public static readonly string CURRENT_POINT = "current_point";
    public static readonly string IS_BEST_SCORE_GAME = "is_best_score_game";
    public static readonly string IS_PASS_SCORE_GAME = "is_pass_score_game";  // 目標スコアを越えているか
    public static readonly string IS_HIGH_TURN_GAME = "is_high_turn_game";

    // AD
    public static readonly string SHOW_BANNER_AD = "show_banner_ad";
    public static readonly string SHOW_INTERSTITIAL_AD = "show_interstitial_ad";
    public static readonly string SHOW_MOVIE_AD = "show_movie_ad";
    public static readonly string AD_BANNER_TYPE = "ad_banner_type";
    public static readonly string AD_INTERSTITIAL_TYPE = "ad_interstital_type";
    public static readonly string AD_MOVIE_TYPE = "ad_movie_type";
    public static readonly string NETWORK_AD_TYPE = "network_ad_type";

    // バックアップ関連
    public static readonly string BUCKUP_PURCHASE_COUNT_ID_ = "buckup_purchase_count_id_";
    public static readonly string BUCKUP_BEST_SCORE_VER_ = "buckup_best_score_ver_";

    // その他
    public static readonly string DATETIME_APP_QUIT = "datetime_app_quit";
    public static readonly string DATETIME_LN_GOAL = "datetime_ln_goal";
    public static readonly string TOTAL_WAIT_SEC = "total_wait_sec";
    public static readonly string NOTIFICATION_GIFT_GOT_COUNT = "notification_gift_got_count";
    public static readonly string IS_REWARD_TWEETED = "is_reward_tweeted";
}
