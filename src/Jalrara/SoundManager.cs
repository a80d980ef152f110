using UnityEngine;

namespace Jalrara
{
    public class SoundManager : MonoBehaviour
    {
        string name = string.Empty;

        System.Collections.Generic.Dictionary<string, int> dic
        = new System.Collections.Generic.Dictionary<string, int>();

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
                    AndroidNativeAudio.unload(dic[key]);
                }

                AndroidNativeAudio.releasePool();
            }
        }

        public void play(string str)
        {
            name = str;
            _play();
        }

        void _play()
        {
            if (name == string.Empty) { return; }

            var soundOn = SaveWrapper.getBool(KeyDefine.SOUND_ON);

            if (soundOn == true)
            {
                if (GameUtil.isAndroid())
                {
                    string temp = string.Empty;

                    foreach (string key in AndroidNativeList)
                    {
                        if (name == key)
                        {
                            temp = key;
                            break;
                        }
                    }

                    if (temp != string.Empty && GameUtil.isEditor() == false)
                    {
                        AndroidNativeAudio.play(
                           dic[temp]
                        );
                    }
                    else
                    {
                        AudioManager.Instance.PlaySe(name);
                    }
                }
                else
                {
                    AudioManager.Instance.PlaySe(name);
                }
            }
        }

        public void system(string _name)
        {
            switch (_name)
            {
                case "result_score_rolling": name = "chime_tinkle_wood_bell_positive_02"; break;
                case "result_score_zero": name = "voice_fun_small_character_emote_interested_01"; break;
                case "result_rank_good": name = "collect_item_16"; break;
                default: return;
            }

            _play();
        }
        public void dialog(string _name)
        {
            switch (_name)
            {
                case "WOW!": name = "ui_menu_button_confirm_03"; break;
                case "INFO": name = "ui_menu_button_click_19"; break;
                case "HINT": name = "ui_menu_button_click_04"; break;
                default: return;
            }

            _play();
        }

        public void matching()
        {
            int i = Random.Range(1, 10);
            _setMouthSound(i);

            _play();
        }

        void _setMouthSound(int index = 4)
        {
            switch (index)
            {
                case 0: name = "POP_Mouth_mono_0.6"; break;
                case 1: name = "POP_Mouth_mono_0.7"; break;
                case 2: name = "POP_Mouth_mono_0.8"; break;
                case 3: name = "POP_Mouth_mono_0.9"; break;
                case 4: name = "POP_Mouth_mono"; break;// 1.0
                case 5: name = "POP_Mouth_mono_1.1"; break;
                case 6: name = "POP_Mouth_mono_1.2"; break;
                case 7: name = "POP_Mouth_mono_1.3"; break;
                case 8: name = "POP_Mouth_mono_1.4"; break;
                case 9: name = "POP_Mouth_mono_1.5"; break;
                case 10: name = "POP_Mouth_mono_1.6"; break;
                default: name = "POP_Mouth_mono"; break;
            }
        }
        public void panelAction(string action_name, int index = 1)
        {
            switch (action_name)
            {
                case "catch":
                    index = _getLevelSoundIndex(index);
                    _setMouthSound(index);
                    break;
                case "put":
                    index = _getLevelSoundIndex(index, true);
                    _setMouthSound(index);
                    break;
                case "put_pre": name = "put_pre"; break;
                default: name = string.Empty; break;
            }

            _play();
        }

        int _getLevelSoundIndex(int index, bool is_put = false)
        {
            index = Mathf.Min(index, 10);
            index = Mathf.Max(index, 1);

            int moji = 9 - index;

            if (is_put)
            {
                moji -= 3;
                moji = Mathf.Max(moji, 1);
            }

            return moji;
        }

        public void makeWild(int order = 1)
        {
            switch (order)
            {
                case 1: name = "PUZZLE_Success_Piano_Three_Note_Fast_Bright_Soft_Dry_stereo"; break;
                case 2: name = "PUZZLE_Success_Xylophone_1_Three_Note_Fast_Wet_stereo"; break;
                case 3: name = "max_merge3"; break;
                default: name = string.Empty; break;
            }

            _play();
        }

        public void button(string button_name)
        {
            switch (button_name)
            {
                case "retry": case "menu_open": case "share": name = "select01"; break;
                case "star_button": name = "powerUp5"; break;
                case "star_balloon_appear": name = string.Empty; break;
                case "button_ng": name = string.Empty; break;
                case "button_ok": name = string.Empty; break;
                default: name = string.Empty; break;
            }

            _play();
        }

        public void gift(string sound_name)
        {
            switch (sound_name)
            {
                case "splash": name = "Item5A"; break;
                case "confetti": name = "clapping-hands1"; break;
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

                    name = "clapping-hands1";
                    break;

                case 3: name = "clapping-hands1"; break;
                case 2: name = "clapping-hands-small"; break;
                case 1: break;
            }

            _play();
        }
    }
}
