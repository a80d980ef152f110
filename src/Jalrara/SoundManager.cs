/*
 * Plays named sound effects through either Android native audio or AudioManager.PlaySe. On
 * Android, Start opens a pool of 16 native streams and loads each listed clip from "Android Native
 * Audio/<name>.ogg". It keeps each returned id in dic, and OnApplicationQuit unloads them and
 * releases the pool. Each public method maps a game event to a clip name in se_name and then calls
 * _play. _play does nothing for an empty name or when SOUND_ON is off. se_name is shared state, so
 * a name stays set until a later call changes it.
 */
using UnityEngine;

namespace Jalrara
{
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// The clip for the next _play; an empty string means silence.
        /// </summary>
        string se_name = string.Empty;

        System.Collections.Generic.Dictionary<string, int> dic
        = new System.Collections.Generic.Dictionary<string, int>();

        /// <summary>
        /// Only names in this list can be played natively; any other name goes to AudioManager,
        /// even on Android.
        /// </summary>
        System.Collections.Generic.List<string> AndroidNativeList
        = new System.Collections.Generic.List<string>() {
            { "catch" },
            { "chime_tinkle_wood_bell_positive_02" },
            { "clapping-hands-small" },
            { "clapping-hands1" },
            { "clear01" },
            { "collect_item_14" },
            { "collect_item_16" },
            { "Item5A" },
            { "max_merge3" },
            { "people-performance-cheer1" },
            { "POP_Mouth_mono_0.6" },
            { "POP_Mouth_mono_0.7" },
            { "POP_Mouth_mono_0.8" },
            { "POP_Mouth_mono_0.9" },
            { "POP_Mouth_mono_1.1" },
            { "POP_Mouth_mono_1.2" },
            { "POP_Mouth_mono_1.3" },
            { "POP_Mouth_mono_1.4" },
            { "POP_Mouth_mono_1.5" },
            { "POP_Mouth_mono" },
            { "powerUp5" },
            { "put_pre" },
            { "put" },
            { "PUZZLE_Success_Piano_Three_Note_Fast_Bright_Soft_Dry_stereo" },
            { "PUZZLE_Success_Xylophone_1_Three_Note_Fast_Wet_stereo" },
            { "ui_menu_button_click_04" },
            { "ui_menu_button_click_19" },
            { "ui_menu_button_confirm_03" },
            { "voice_fun_small_character_emote_interested_01" },
        };

        void Start()
        {
            if (GameUtil.isAndroid())
            {
                AndroidNativeAudio.makePool(16);
                string prefix = "Android Native Audio/";
                string suffix = ".ogg";

                foreach (string key in AndroidNativeList)
                {
                    // Dictionary.Add throws on a repeated key, so names in this list must be
                    // unique.
                    dic.Add(key, AndroidNativeAudio.load(prefix + key + suffix));
                }
            }
        }

        void OnApplicationQuit()
        {
            if (GameUtil.isAndroid())
            {
                foreach (string key in AndroidNativeList)
                {
                    // Walks the same list as Start, so each id loaded there is unloaded before the
                    // pool is released.
                    AndroidNativeAudio.unload(dic[key]);
                }

                AndroidNativeAudio.releasePool();
            }
        }

        public void play(string str)
        {
            se_name = str;
            _play();
        }

        void _play()
        {
            if (se_name == string.Empty) { return; }

            var soundOn = SaveWrapper.getBool(KeyDefine.SOUND_ON);

            if (soundOn == true)
            {
                if (GameUtil.isAndroid())
                {
                    string native_key = string.Empty;

                    // A name that is not in the list leaves native_key empty, and the call falls
                    // through to PlaySe.
                    foreach (string key in AndroidNativeList)
                    {
                        if (se_name == key)
                        {
                            native_key = key;
                            break;
                        }
                    }

                    // In the editor the native path is skipped even for a listed name.
                    if (native_key != string.Empty && GameUtil.isEditor() == false)
                    {
                        AndroidNativeAudio.play(
                           dic[native_key]
                        );
                    }
                    else
                    {
                        AudioManager.Instance.PlaySe(se_name);
                    }
                }
                else
                {
                    AudioManager.Instance.PlaySe(se_name);
                }
            }
        }

        public void system(string _name)
        {
            // An unknown name returns before _play, so se_name stays as it was and nothing plays.
            switch (_name)
            {
                case "result_score_rolling": se_name = "chime_tinkle_wood_bell_positive_02"; break;
                case "result_score_zero": se_name = "voice_fun_small_character_emote_interested_01"; break;
                case "result_rank_good": se_name = "collect_item_16"; break;
                default: return;
            }

            _play();
        }
        public void dialog(string _name)
        {
            switch (_name)
            {
                case "WOW!": se_name = "ui_menu_button_confirm_03"; break;
                case "INFO": se_name = "ui_menu_button_click_19"; break;
                case "HINT": se_name = "ui_menu_button_click_04"; break;
                default: return;
            }

            _play();
        }

        public void matching()
        {
            // The int overload of Random.Range excludes its upper bound, so this picks 1 to 9:
            // pitches 0.7 to 1.5, never 0.6.
            _setMouthSound(Random.Range(1, 10));

            _play();
        }

        void _setMouthSound(int index = 4)
        {
            // Index 4 is the clip with no suffix; indexes outside 0 to 10 fall back to that clip
            // too.
            switch (index)
            {
                case 0: se_name = "POP_Mouth_mono_0.6"; break;
                case 1: se_name = "POP_Mouth_mono_0.7"; break;
                case 2: se_name = "POP_Mouth_mono_0.8"; break;
                case 3: se_name = "POP_Mouth_mono_0.9"; break;
                case 4: se_name = "POP_Mouth_mono"; break;// 1.0
                case 5: se_name = "POP_Mouth_mono_1.1"; break;
                case 6: se_name = "POP_Mouth_mono_1.2"; break;
                case 7: se_name = "POP_Mouth_mono_1.3"; break;
                case 8: se_name = "POP_Mouth_mono_1.4"; break;
                case 9: se_name = "POP_Mouth_mono_1.5"; break;
                case 10: se_name = "POP_Mouth_mono_1.6"; break;
                default: se_name = "POP_Mouth_mono"; break;
            }
        }
        public void panelAction(string action_name, int index = 1)
        {
            switch (action_name)
            {
                case "catch":
                    // The panel level becomes a pitch index: higher levels give lower indexes and
                    // so lower-pitched clips.
                    index = _getLevelSoundIndex(index);
                    _setMouthSound(index);
                    break;
                case "put":
                    index = _getLevelSoundIndex(index, true);
                    _setMouthSound(index);
                    break;
                case "put_pre": se_name = "put_pre"; break;
                default: se_name = string.Empty; break;
            }

            _play();
        }

        int _getLevelSoundIndex(int index, bool is_put = false)
        {
            // Clamps to 1..10 and maps to 9 − index: level 1 gives 8 (1.4), level 9 gives 0 (0.6),
            // and level 10 gives −1, which _setMouthSound sends to the default clip.
            index = Mathf.Min(index, 10);
            index = Mathf.Max(index, 1);

            int sound_index = 9 - index;

            // A put drops three more steps, with a floor of 1: level 1 gives 5 (1.1), and level 5
            // and above give 1 (0.7).
            if (is_put)
            {
                sound_index -= 3;
                sound_index = Mathf.Max(sound_index, 1);
            }

            return sound_index;
        }

        public void makeWild(int order = 1)
        {
            // Orders 1 to 3 pick one of three success sounds; any other order sets an empty name,
            // so _play stays silent.
            switch (order)
            {
                case 1: se_name = "PUZZLE_Success_Piano_Three_Note_Fast_Bright_Soft_Dry_stereo"; break;
                case 2: se_name = "PUZZLE_Success_Xylophone_1_Three_Note_Fast_Wet_stereo"; break;
                case 3: se_name = "max_merge3"; break;
                default: se_name = string.Empty; break;
            }

            _play();
        }

        public void button(string button_name)
        {
            // The cases that set an empty name make no sound, because _play returns early on an
            // empty name.
            switch (button_name)
            {
                case "retry": case "menu_open": case "share": se_name = "select01"; break;
                case "star_button": se_name = "powerUp5"; break;
                case "star_balloon_appear": se_name = string.Empty; break;
                case "button_ng": se_name = string.Empty; break;
                case "button_ok": se_name = string.Empty; break;
                default: se_name = string.Empty; break;
            }

            _play();
        }

        public void gift(string sound_name)
        {
            switch (sound_name)
            {
                case "splash": se_name = "Item5A"; break;
                case "confetti": se_name = "clapping-hands1"; break;
            }

            _play();
        }

        public void clap(int score)
        {
            int rank = 1;

            switch (rank)
            {
                case 6:
                case 5:
                case 4:

                    se_name = "clapping-hands1";
                    break;

                case 3: se_name = "clapping-hands1"; break;
                case 2: se_name = "clapping-hands-small"; break;
                case 1: break;
            }

            _play();
        }
    }
}
