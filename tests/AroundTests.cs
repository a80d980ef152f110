// Tutorials, local notification, config and server notice, analytics, ads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalraraPlayer;
using ObroLin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalrara.Tests
{
    /// <summary>
    /// Each test boots the game with GameTest's helpers and then checks saved values, the dialog
    /// texts and the lines logged in Events.
    /// </summary>
    public class AroundTests : GameTest
    {
        // Saved values the next boot reads (not a first boot; the first gesture ended).
        void Seed(params (string key, object value)[] prefs)
        {
            // DataPath is set before Reset and before any SaveWrapper write, so both the reset and
            // the values below happen with DataDir in place.
            Directory.CreateDirectory(DataDir);
            EngineHost.DataPath = DataDir;
            EngineHost.Reset();
            SaveWrapper.setInt(KeyDefine.BOOT_COUNT, 1);
            SaveWrapper.setBool(KeyDefine.IS_FIRST_GESTURE_END, true);
            // The caller's prefs are written after this default, so a test can override it for the
            // same key, as AnUnreachableConfigUrl does with 0.
            SaveWrapper.setInt(KeyDefine.SERVER_NOTICE_ID_ + 1, 9);   // the notice: shown enough
            // Dispatch is by runtime type: bool, List<int> and string have their own setters, and
            // anything else is unboxed as int, so a long or float value throws
            // InvalidCastException. Later entries with the same key overwrite earlier ones.
            foreach (var (key, value) in prefs)
                if (value is bool b) SaveWrapper.setBool(key, b);
                else if (value is List<int> l) SaveWrapper.setList(key, l);
                else if (value is string s) SaveWrapper.setString(key, s);
                else SaveWrapper.setInt(key, (int)value);
        }

        // A saved unfinished game: level-1 panels "col,row,COLOR ..." and the hand colour in every slot.
        void SeedBoard(string board, string hand, params (string, object)[] prefs)
        {
            // The caller's prefs go first, and the board entries are appended after them, so a
            // duplicate board key wins.
            var p = prefs.ToList();
            p.Add((KeyDefine.IS_GAME_UNFINISHED, true));
            p.Add((KeyDefine.NEXT_PANEL_COLOR, (int)Panel.COLOR.BLUE));
            // Each cell "col,row,COLOR" is split on commas and "1" is appended to the colour, so
            // "0,0,RED" is saved under SAVE_PANEL_ID_ + "0_0" as a FIXED RED1. A cell with fewer
            // than three parts throws.
            foreach (var cell in board.Split(' ').Select(c => c.Split(',')))
                p.Add((KeyDefine.SAVE_PANEL_ID_ + cell[0] + "_" + cell[1], Saved(int.Parse(cell[0]), int.Parse(cell[1]), cell[2] + "1", Panel.STATE.FIXED, 0)));
            // Slots 0 to 2 each hold the same colour at level 1 as HAND panels, numbered 1 to 3.
            for (int i = 0; i < 3; i++) p.Add((KeyDefine.SAVE_HAND_PANEL_ID_ + i, Saved(0, 0, hand + "1", Panel.STATE.HAND, i + 1)));
            Seed(p.ToArray());
        }

        /// <summary>
        /// Expected texts are built from the string table with the same arguments, so the tests do
        /// not depend on the wording.
        /// </summary>
        static string S(string key, params string[] args) => StringManager.Instance.get(key, args);

        // Reads and presses OK on every dialog that comes, as "TITLE: message".
        static List<string> Dialogs()
        {
            var seen = new List<string>();
            // Each press is followed by two seconds, so the next queued dialog can open.
            // Collection stops at the first two-second wait that brings no dialog, and the list
            // keeps the order in which the dialogs appeared.
            for (EngineHost.Run(2f); Dialog() != null; EngineHost.Run(2f)) { seen.Add(Dialog()); Game.Choose(1); }
            return seen;
        }

        // ----------------------------------------- tutorials

        [Fact]
        public void FirstPlay_HandAndArrowShowUntilTheFirstPanelIsPlaced_ThenTheThreeMatchHint()
        {
            Boot();
            var tutorial = GameObject.Find("TutorialObjects").transform;
            // Right after a first boot, the tutorial holds exactly the hand and then the arrow.
            Assert.Equal(new[] { "Hand(Clone)", "Arrow(Clone)" }, Game.Descendants(tutorial).Select(t => t.name));
            var hand = tutorial.Find("Hand(Clone)");
            EngineHost.Run(0.5f);   // the drop comes as the gesture pauses, so it would restart during the fade-out
            Game.Drag(Panel.HAND_POS.LEFT, 0, 0);
            var at = hand.localPosition;
            // The loop runs up to 120 frames and stops once Unity reports the destroyed hand as
            // null. Every frame before that, the hand must stay where the drop left it.
            for (int i = 0; i < 120 && hand != null; i++, EngineHost.Step()) Assert.Equal(at, hand.localPosition);   // the gesture stops as the hand fades out
            Assert.Equal(0, tutorial.childCount);
            Assert.True(SaveWrapper.getBool(KeyDefine.IS_FIRST_GESTURE_END));
            // Only the three-match hint follows the first placement.
            Assert.Equal(new[] { "HINT: " + S("DIALOG_TUTORIAL_THREE_MATCH01") }, Dialogs());
            NoScriptErrors();
        }

        [Fact]
        public void ALaterPlay_ShowsNoHandAndNoThreeMatchHint()
        {
            // A play count of 10 marks a later play. Seed has already ended the first gesture.
            Seed((KeyDefine.PURE_PLAY_COUNT, 10));
            Boot(3f);
            Do("drag left 0 0");
            Assert.Empty(Dialogs());
            Assert.Equal(0, GameObject.Find("TutorialObjects").transform.childCount);
        }

        [Theory]
        [InlineData(false, 3)]
        [InlineData(true, 0)]
        public void Turn13_ShowsTheThreeFiveMatchHints_UntilAFiveMatchWasMade(bool matched5, int hints)
        {
            Seed((KeyDefine.PURE_PLAY_COUNT, 10), (KeyDefine.IS_NORMAL_MATCHED_5, matched5));
            Boot(3f);
            // The drag below is made on turn 12, so the placement lands on turn 13.
            GameService.current_turn = 12;
            Do("drag left 0 0");
            var expected = new[] { "01", "02", "03" }.Select(n => "HINT: " + S("DIALOG_TUTORIAL_FIVE_MATCH" + n));
            // If no five-match has been made, all three hints come in order. Otherwise Take(0)
            // expects no dialog at all.
            Assert.Equal(expected.Take(hints), Dialogs());
            NoScriptErrors();
        }

        // expected: "TITLE:KEY|arg|arg;..." in any order
        [Theory]
        [InlineData("0,0,RED 1,0,RED", "RED", 2, 0, 0, "WOW!:DIALOG_ACHIEVEMENT_LEVEL|2")]
        [InlineData("0,0,RED 1,0,RED", "RED", 2, 0, 2, "")]
        [InlineData("0,0,RED 1,0,RED 3,0,RED 4,0,RED", "RED", 2, 0, 9,
            "WOW!:DIALOG_TUTORIAL_FIND_WILD01;WOW!:DIALOG_ACHIEVEMENT_NORMAL_CONNECT|1|5;HINT:DIALOG_TUTORIAL_BONUS_NORMAL01|5|1")]
        [InlineData("0,0,RED 1,0,RED 3,0,RED 4,0,RED 2,1,RED 2,2,RED", "RED", 2, 0, 9,
            "WOW!:DIALOG_ACHIEVEMENT_NORMAL_CONNECT|1|7;HINT:DIALOG_TUTORIAL_BONUS_NORMAL01|7|2")]
        [InlineData("0,2,RED 1,2,RED 3,2,RED 4,2,RED 2,0,RED 2,1,RED 2,3,RED 2,4,RED", "RED", 2, 2, 9,
            "WOW!:DIALOG_ACHIEVEMENT_NORMAL_CONNECT|1|9;HINT:DIALOG_TUTORIAL_BONUS_NORMAL01|9|3")]
        [InlineData("0,0,WILD 1,0,WILD", "WILD", 2, 0, 9,
            "WOW!:DIALOG_ACHIEVEMENT_WILD_CONNECT|1|3;HINT:DIALOG_TUTORIAL_BONUS_WILD01|3|1")]
        [InlineData("0,0,RED 1,0,WILD 3,0,BLUE", "WILD", 2, 0, 9, "WOW!:DIALOG_TUTORIAL_SECRET_MATCH01")]
        public void AMatch_ShowsItsWowDialogs(string board, string hand, int col, int row, int maxLevel, string expected)
        {
            // IS_FOUND_WILD is saved as false only in the case whose expected text has FIND_WILD.
            // In the first two cases, a MAX_LEVEL of 0 brings the level-2 achievement and a
            // MAX_LEVEL of 2 brings nothing.
            SeedBoard(board, hand, (KeyDefine.MAX_LEVEL, maxLevel), (KeyDefine.IS_FOUND_WILD, !expected.Contains("FIND_WILD")));
            Boot(3f);
            Do("drag left " + col + " " + row);
            // "WOW!:KEY|1|5" splits on ':' and '|' into ["WOW!", "KEY", "1", "5"] and becomes
            // "WOW!: " + S("KEY", "1", "5"). An empty expected string yields no entries, and both
            // sides are sorted so the order of display is not checked.
            var want = expected.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(e => e.Split(':', '|'))
                .Select(e => e[0] + ": " + S(e[1], e.Skip(2).ToArray())).OrderBy(x => x);
            Assert.Equal(want, Dialogs().OrderBy(x => x));
            NoScriptErrors();
        }

        [Theory]
        [InlineData(1, true, "ON")]
        [InlineData(2, false, "OFF")]
        public void TheFirstGiftOpened_AsksForNotifications_AndShowsTheFirstStarHint(int button, bool allowed, string answer)
        {
            Seed((KeyDefine.PURE_PLAY_COUNT, 1));
            Boot(3f);
            // With a play count of 1, opening the gift and retrying brings the permission request.
            Do("tap Gift", "tap RetryButton");
            Assert.Equal("INFO: " + S("DIALOG_NOTIFICATION_PERMISSION"), Dialog());
            // Button 1 allows the notifications and button 2 refuses them. The saved flag and the
            // confirmation dialog follow that answer.
            Game.Choose(button);
            Assert.Equal(allowed, SaveWrapper.getBool(KeyDefine.IS_LOCAL_NOTIFICATION_AVAILABLE));
            Assert.Equal(new[] { "HINT: " + S("DIALOG_TUTORIAL_HINT_STAR01"), answer + ": " + S("DIALOG_NOTIFICATION_" + answer) }, Dialogs());
            Assert.True(SaveWrapper.getBool(KeyDefine.IS_DISPLAYED_HINT_FIRST_STAR));
            NoScriptErrors();
        }

        // ----------------------------------------- local notification

        [Theory]
        [InlineData("pause", true)]
        [InlineData("quit", true)]
        [InlineData("pause", false)]
        public void PauseOrQuit_SavesTheNextGiftTime_AndSchedulesOneNotificationWhenAllowed(string command, bool allowed)
        {
            Boot();
            // The permission is set after boot, and Events is cleared so only what the pause or
            // quit logs is counted.
            SaveWrapper.setBool(KeyDefine.IS_LOCAL_NOTIFICATION_AVAILABLE, allowed);
            Events.Clear();
            Do(command);
            double inSeconds = (Sick.TimeClass.loadDateTime(KeyDefine.DATETIME_LN_GOAL) - DateTime.Now).TotalSeconds;
            // The bounds leave up to ten seconds for the time spent between saving and reading.
            Assert.InRange(inSeconds, 890, 900);   // 15 minutes while no time gift was got
            var scheduled = Events.Where(e => e.StartsWith("notification scheduled: "));
            // When allowed, exactly one notification is scheduled at 900 seconds. Otherwise none
            // is scheduled.
            Assert.Equal(allowed ? new[] { "notification scheduled: " + S("APP_TITLE") + " / " + S("LN_MESSAGE01", "") + " in 900s" } : new string[0], scheduled);
            if (command == "pause")
            {
                Do("resume");
                // After resume, an allowed run logs that one notification was cancelled. A refused
                // run logs no cancellation at all.
                Assert.Equal(allowed ? "notifications cancelled: 1" : null, Events.LastOrDefault(e => e.StartsWith("notifications cancelled")));
            }
            NoScriptErrors();
        }

        // ----------------------------------------- config and server notice

        [Fact]
        public void TheConfigIsKeptThreeSecondsAfterBoot_AndItsNoticeShowsUpToShowCountTimes_OkOpensItsUrl()
        {
            Setup(1);
            while (EngineHost.ActiveSceneName != "main") EngineHost.Step();
            EngineHost.Run(2.9f);
            // At 2.9 seconds after the main scene loads, the config is still unsaved.
            Assert.Equal("", SaveWrapper.getString(KeyDefine.NETWORK_CONFIG));
            EngineHost.Run(0.2f);
            Assert.Null(Dialog());   // the first gesture has not ended
            string config = SaveWrapper.getString(KeyDefine.NETWORK_CONFIG);
            // Both sides go through SimpleJSON, so whitespace in the default file does not matter.
            Assert.Equal(SimpleJSON.JSONNode.Parse(File.ReadAllText(new Uri(Game.DefaultConfigUrl()).LocalPath)).ToString(), config);
            // The notice waits for the end of the first gesture, so the later boots can show it.
            SaveWrapper.setBool(KeyDefine.IS_FIRST_GESTURE_END, true);

            var shown = new List<string>();
            for (int boot = 1; boot <= 3; boot++)
            {
                Do("quit");
                Setup(1);
                EngineHost.Run(2.9f);
                Assert.Null(Dialog());
                EngineHost.Run(1f);
                shown.Add(Dialog());
                // Boot 1 presses button 1 (OK) and boot 2 presses button 2 (CANCEL). Boot 3 shows
                // nothing, so nothing is pressed.
                if (Dialog() != null) Game.Choose(boot);   // OK, then CANCEL
                EngineHost.Run(1f);
                // Only the OK on the first boot opens the notice URL.
                Assert.Equal(boot == 1 ? 1 : 0, Events.Count(e => e == "open url: https://news.example/jalrara"));
            }
            // The notice shows on the first two boots and no more.
            Assert.Equal(new[] { "News: A new puzzle game is out. Have a look?", "News: A new puzzle game is out. Have a look?", null }, shown);
            NoScriptErrors();
        }

        [Fact]
        public void AnUnreachableConfigUrl_ChangesNothingAndShowsNothing()
        {
            // The notice count of 0 overrides Seed's default, so a notice could show if a config
            // arrived.
            Seed((KeyDefine.NETWORK_CONFIG, "{\"kept\":1}"), (KeyDefine.SERVER_NOTICE_ID_ + 1, 0));
            Setup(1, new Uri(Path.Combine(DataDir, "no-such-config.json")).AbsoluteUri);
            // Fifteen seconds is well past the three-second point at which the config is saved.
            EngineHost.Run(15f);
            Assert.Equal("{\"kept\":1}", SaveWrapper.getString(KeyDefine.NETWORK_CONFIG));
            Assert.Null(Dialog());
            NoScriptErrors();
        }

        // ----------------------------------------- analytics

        [Fact]
        public void Boot_SendsOneBootScreenView_AndSendEventSendsItsEvent()
        {
            Boot();
            Tack.GoogleAnalyticsService.Instance.init();
            Tack.GoogleAnalyticsService.Instance.SendEvent("share");
            // The list must be exactly one boot screen view and the event, so init after boot
            // sends no second view.
            Assert.Equal(new[] { "analytics: appview /boot/", "analytics: event share label action 1" },
                Events.Where(e => e.StartsWith("analytics:")));
            NoScriptErrors();
        }

        // ----------------------------------------- ads

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AdsAreRequestedAtStartUnlessPremium(bool premium)
        {
            Seed((KeyDefine.PURE_PLAY_COUNT, 10), (KeyDefine.IS_PURCHASED_REMOVE_ADS, premium));
            Boot(3f);
            // A premium player logs no banner or interstitial line at all.
            Assert.Equal(premium ? new string[0] : new[] { "ad: banner loaded", "ad: interstitial loaded" },
                Events.Where(e => e.StartsWith("ad: banner") || e.StartsWith("ad: interstitial")));
            NoScriptErrors();
        }

        [Fact]
        public void AdMobButtonRequestsBothAds_InterstitialButtonShowsOne()
        {
            Boot();
            Events.Clear();
            Do("tap AdMobButton", "tap InterstitialButton");
            // Events was cleared after boot, so the whole list must be exactly this: the AdMob
            // button loads both ads, and showing the interstitial loads the next one.
            Assert.Equal(new[] { "ad: banner loaded", "ad: interstitial loaded", "ad: interstitial shown", "ad: interstitial loaded" }, Events);
            NoScriptErrors();
        }
    }
}
