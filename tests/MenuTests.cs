// Menu jobs, driven through the start's commands.
using System.Linq;
using JalraraPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalrara.Tests
{
    /// <summary>
    /// Every test boots the whole game and drives it with the typed commands the start uses, then
    /// checks the scene, the saved prefs and the events.
    /// </summary>
    public class MenuTests : GameTest
    {
        /// <summary>Boots and places the first panel (the first gesture), then closes the hint it brings.</summary>
        void Played()
        {
            Boot();
            // The left hand panel is dragged to column 1, row 1, and the first button of the hint
            // dialog that follows is chosen; the saved flag confirms the first gesture counted.
            Do("drag left 1 1", "choose 1");
            Assert.True(SaveWrapper.getBool(KeyDefine.IS_FIRST_GESTURE_END));
        }

        /// <summary>
        /// GameObject.Find takes a hierarchy path and finds only active objects, while ViewT uses
        /// Transform.Find under the dialog canvas, which also reaches inactive views, so ViewOpen
        /// can read activeSelf on a closed view.
        /// </summary>
        static Transform Find(string path) => GameObject.Find(path).transform;
        static Transform ViewT(string name) => Find("Canvases/DialogCanvas").Find(name);

        /// <summary>True when the transform's scale leaves 1 in the next frames (a punch or shake).</summary>
        static bool Punched(Transform t)
        {
            bool moved = false;
            // Six frames are stepped and only the x scale is read; any frame off 1 counts as a
            // move.
            for (int i = 0; i < 6; i++) { EngineHost.Step(); moved |= t.localScale.x != 1f; }
            return moved;
        }

        static void AssertDialog(string title, string message, params string[] labels)
        {
            Assert.Equal(title + ": " + message, Dialog());
            // Labels are compared in order, so "choose n" picks the n-th label listed here.
            Assert.Equal(labels, Game.DialogButtons(Game.OpenDialog()).Select(Game.ButtonLabel));
        }

        static string Str(string key) => StringManager.Instance.get(key);
        static bool ViewOpen(string name) => ViewT(name).gameObject.activeSelf;
        /// <summary>
        /// 10 is the length of the "open url: " prefix.
        /// </summary>
        static string[] Urls() => Events.Where(e => e.StartsWith("open url: ")).Select(e => e.Substring(10)).ToArray();

        [Fact]
        public void MenuOpensAfterTheFirstGesture_BackButtonClosesIt()
        {
            Played();
            Do("tap MenuButton");
            Assert.True(Game.Common.ui.is_menu_on);
            Assert.True(Game.OnScreen(Find("Canvases/UICanvas/MenuUI/BackButton").position));
            Assert.Equal("pressed BackButton", Game.Tap("BackButton"));
            EngineHost.Run(2f);
            Assert.False(Game.Common.ui.is_menu_on);
            // The back button is checked by its position, not by an active flag, after 2 s of game
            // time, so it must have moved out of view.
            Assert.False(Game.OnScreen(Find("Canvases/UICanvas/MenuUI/BackButton").position));
            NoScriptErrors();
        }

        [Theory]
        [InlineData(false)]   // the first panel not placed yet
        [InlineData(true)]    // a panel just dropped: play is not allowed while it is being fixed
        public void MenuButtonShakesAndOpensNothing(bool placing)
        {
            // With placing set, a panel dropped at 3, 3 is still being fixed when the menu button
            // is tapped.
            if (placing) { Played(); Game.Drag(Panel.HAND_POS.CENTER, 3, 3); }
            else Boot();
            Assert.Equal("pressed MenuButton", Game.Tap("MenuButton"));
            // The tap is taken and the button is punched, yet the menu stays closed.
            Assert.True(Punched(Find("Canvases/UICanvas/TopUI/MenuButton")));
            EngineHost.Run(2f);
            Assert.False(Game.Common.ui.is_menu_on);
            NoScriptErrors();
        }

        [Fact]
        public void RetryAsksFirst_CancelKeepsTheGame_OkStartsANewOne()
        {
            Played();
            Do("tap MenuButton", "tap RetryButton");
            // OK is first and CANCEL second, so "choose 2" cancels.
            AssertDialog("INFO", Str("DIALOG_PLAY_STOP_TITLE"), "OK", "CANCEL");
            Do("choose 2");
            // Cancel keeps the turn at 1 (the one placed panel) and lets play go on.
            Assert.Equal(1, GameService.current_turn);
            Assert.True(GameService.is_avalable);
            Do("tap MenuButton", "tap RetryButton", "choose 1");
            Assert.Equal(0, GameService.current_turn);
            // OK starts over: turn 0, no fixed panels and a new left hand panel.
            Assert.Equal(0, Game.Jalrara.panel.fixedPanelList.transform.childCount);
            Assert.NotNull(Game.HandPanel(Panel.HAND_POS.LEFT));
            NoScriptErrors();
        }

        [Theory]
        [InlineData(3, false)]
        [InlineData(4, true)]   // ADService.isDisplayInterstitial: more than 3 plays and not premium
        public void RetryShowsTheInterstitialBeforeTheNewGame_WhenItIsDue(int plays, bool shown)
        {
            Played();
            SaveWrapper.setInt(KeyDefine.PURE_PLAY_COUNT, plays);   // the count PlayManager keeps over games
            int turnAtAd = -1;
            // The sink records the turn when the ad appears; 1 means it came before the new game
            // reset the turn to 0, and -1 means it never came.
            EngineHost.EventSink = e => { if (e == "ad: interstitial shown") turnAtAd = GameService.current_turn; };
            Do("tap MenuButton", "tap RetryButton", "choose 1");
            Assert.Equal(shown ? 1 : -1, turnAtAd);
            Assert.Equal(0, GameService.current_turn);
            NoScriptErrors();
        }

        [Fact]
        public void SoundButtonSwitchesSoundAndIcon_SoundsOnlyWhileOn()
        {
            Played();
            var icon = Find("Canvases/UICanvas/MenuUI/SoundButton/Icon").GetComponent<Image>();
            Do("tap MenuButton", "tap SoundButton");
            Assert.False(SaveWrapper.getBool(KeyDefine.SOUND_ON));
            Assert.Equal("icon_sound_off", icon.sprite.name);
            // From this point on no sound may play while sound is off, even though the Retry tap
            // opens an INFO dialog, which plays one.
            int from = Events.Count;
            Assert.Contains("pressed RetryButton", Do("tap RetryButton"));   // an INFO dialog plays a sound
            // The retry dialog is cancelled and a panel is placed, and neither may make a sound.
            Do("choose 2", "drag center 3 3");
            Assert.DoesNotContain(Events.Skip(from), e => e.Contains("sound: "));
            Do("tap MenuButton", "tap SoundButton");
            Assert.True(SaveWrapper.getBool(KeyDefine.SOUND_ON));
            Assert.Equal("icon_sound_on", icon.sprite.name);
            // After sound is back on, the only actions left are the menu and sound taps, so one of
            // them must play the native POP_Mouth sound.
            Assert.Contains(Events.Skip(from), e => e.StartsWith("native sound: POP_Mouth"));
            NoScriptErrors();
        }

        [Fact]
        public void LanguageViewSavesTheChoice_TextsFollowIt()
        {
            Played();
            var info = ViewT("InfoView");
            Do("tap MenuButton", "tap InfoButton");
            Assert.Equal("More apps", Game.TextOf(info, "Container/AppsButton/Text"));
            Do("tap CloseButton", "tap LanguageButton");
            Assert.True(ViewOpen("LanguageView"));
            Do("tap CloseButton");
            Assert.False(ViewOpen("LanguageView"));
            // Choosing "de" saves the language and closes the view at once.
            Do("tap LanguageButton", "tap de");
            Assert.Equal("de", SaveWrapper.getString(KeyDefine.SELECTED_LANG));
            Assert.False(ViewOpen("LanguageView"));
            Do("tap InfoButton");
            // Views opened after the choice show the German texts.
            Assert.Equal("Weitere Apps", Game.TextOf(info, "Container/AppsButton/Text"));
            Assert.Equal("Webseite", Game.TextOf(info, "Container/WebsiteButton/Text"));
            Do("tap CloseButton", "tap ReviewButton");
            // The review dialog's title and CANCEL label stay as before, while its message and
            // first two buttons follow the language.
            AssertDialog("INFO", "Gefällt dir Jalrara? Bitte bewerte uns!", "Bewerten", "Kontakt", "CANCEL");
            NoScriptErrors();
        }

        [Fact]
        public void InfoViewOpensItsLinksAndTheMail_CloseButtonClosesIt()
        {
            Played();
            Do("tap MenuButton", "tap InfoButton", "tap AppsButton", "tap WebsiteButton", "tap TwitterButton", "tap MailButton");
            var urls = Urls();
            Assert.Equal(new[] { Define.AN_STORE_AUTHOR_URL, Define.SITE_URL, Define.TWITTER_USER_URL }, urls.Take(3));
            // The first three taps open their URLs in order; the mail tap builds a mailto with the
            // address and a URL-encoded subject, with %20 for the space.
            Assert.StartsWith("mailto:" + Define.MAIL_ADDRESS + "?subject=Contact%20us", urls[3]);
            Do("tap CloseButton");
            Assert.False(ViewOpen("InfoView"));
            NoScriptErrors();
        }

        [Theory]
        [InlineData(1, "review")]
        [InlineData(2, "mail")]
        [InlineData(3, null)]
        public void ReviewPrompt(int choice, string opens)
        {
            Played();
            Do("tap MenuButton", "tap ReviewButton");
            // Button 1 opens the review URL, 2 the mail, 3 cancels; REVIEW_DONE is saved only for
            // the first two.
            AssertDialog("INFO", Str("DIALOG_REVIEW_ASK"), "Review", "Contact us", "CANCEL");
            Do("choose " + choice);
            var urls = Urls();
            if (opens == null) Assert.Empty(urls);
            else Assert.StartsWith(opens == "review" ? Define.REVIEW_URL : "mailto:" + Define.MAIL_ADDRESS, Assert.Single(urls));
            Assert.Equal(opens != null, SaveWrapper.getBool(KeyDefine.REVIEW_DONE));
            NoScriptErrors();
        }

        [Fact]
        public void RankingOnAndroidIsUnderConstruction_SavedScoresReportedAtBoot()
        {
            Played();
            Do("tap MenuButton", "tap RankingButton");
            AssertDialog("Hmm...", Str("WORD_UNDERCONSTRUCTION"), "OK");
            // The ranking button only shows the dialog and opens no leaderboard.
            Assert.DoesNotContain(Events, e => e.StartsWith("leaderboard shown"));
            SaveWrapper.setInt(KeyDefine.BEST_SCORE, 120);    // as ScoreModel keeps them
            SaveWrapper.setInt(KeyDefine.TOTAL_SCORE, 3456);
            // Boot resets the engine and the statics but keeps DataDir, so the saved scores carry
            // over as they would between launches and are reported at boot.
            Boot(2f);                                          // a later boot
            Assert.Contains("leaderboard: " + Define.LEADERBOARD_ID_TOTAL + " 3456", Events);
            Assert.Contains("leaderboard: " + Define.LEADERBOARD_ID_BEST + " 120", Events);
            NoScriptErrors();
        }

        [Fact]
        public void RecommendAppAsksBeforeOpeningTheBrowser()
        {
            Played();
            Do("tap MenuButton", "tap RecommendApp");
            AssertDialog("INFO", Str("DIALOG_OPEN_BROWSER"), "OK", "CANCEL");
            // Nothing opens until OK is chosen.
            Assert.Empty(Urls());
            Do("choose 1");
            Assert.Equal(new[] { Define.TRANSFER_LEVELS_APP_URL }, Urls());
            NoScriptErrors();
        }

        [Fact]
        public void BackKeyDuringPlayAsksToQuit_CancelGivesPlayBack_OkQuits()
        {
            Boot();
            Do("back");
            AssertDialog(Str("DIALOG_PLAY_INTERRUPTION_TITLE"), Str("DIALOG_PLAY_INTERRUPTION_MESSAGE"), "OK", "CANCEL");
            // The dialog blocks play until it is answered.
            Assert.False(GameService.is_avalable);
            Do("choose 2");
            Assert.True(GameService.is_avalable);
            // Cancel gives play back without quitting; only OK asks the engine to quit.
            Assert.False(EngineHost.QuitRequested);
            Do("back", "choose 1");
            Assert.True(EngineHost.QuitRequested);
            NoScriptErrors();
        }

        [Fact]
        public void LogoTapPunchesIt_PremiumLogoTakesTheNextColourAndTheHintShows()
        {
            Played();
            var logo = Find("BaseCanvas/Logo").GetComponent<Image>();
            Assert.Equal("pressed Logo", Game.Tap("Logo"));
            Assert.True(Punched(logo.transform));
            // An alpha of 0 means the logo shows no next-panel colour.
            Assert.Equal(0f, logo.color.a);                      // not premium: no next-panel logo
            Store.StoreService.Paid = true;
            // With Paid set, the premium bought through the shop and confirmed with its first
            // button makes the game premium before the menu is closed.
            Do("tap MenuButton", "tap ShopButton", "tap PremiumButton", "choose 1", "tap BackButton");
            var hint = Find("BaseCanvas/HintNextPanel").GetComponent<Image>();
            Assert.Equal(Panel.getColorFromColorName(Game.Jalrara.deck.nextPanelColor), logo.color);
            Assert.True(hint.color.a > 0.4f);
            Do("drag center 3 3");
            // After a panel is placed, the logo follows the deck's new next colour.
            Assert.Equal(Panel.getColorFromColorName(Game.Jalrara.deck.nextPanelColor), logo.color);

            // A new boot keeps the data folder, so the saved premium state tints the logo and
            // shows the hint again.
            Boot(5f);                                            // premium stays on a later boot
            logo = Find("BaseCanvas/Logo").GetComponent<Image>();
            Assert.Equal(Panel.getColorFromColorName(Game.Jalrara.deck.nextPanelColor), logo.color);
            Assert.True(Find("BaseCanvas/HintNextPanel").GetComponent<Image>().color.a > 0.4f);
            NoScriptErrors();
        }
    }
}
