// Play-count events and the gift view, the time gift, the movie reward, sharing, and the rules
// under them: PlayManager._checkEvent, GiftManager's time arithmetic, LocalNotification's wait.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalraraPlayer;
using Sick;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalrara.Tests
{
    public class RewardTests : StarsTest
    {
        /// <summary>
        /// GiftText reads the Text at a path under the gift view's Container.
        /// </summary>
        static string GiftText(string path) => View("GiftView").transform.Find("Container/" + path).GetComponent<Text>().text;

        [Fact]
        public void FirstGameShowsTheTutorial_TheRetriedSecondOneAFreeGiftOpenedAndClosed()
        {
            Boot();
            Assert.Equal(1, SaveWrapper.getInt(KeyDefine.PURE_PLAY_COUNT));
            // The first boot counts as play 1 and opens the hand tutorial.
            Assert.Contains("tutorial: Hand", Game.State());
            // A panel is placed, its hint closed, then Retry confirmed with OK, which starts play
            // 2.
            Do("drag left 0 0", "choose 1", "tap MenuButton", "tap RetryButton", "choose 1");
            Assert.Equal(2, SaveWrapper.getInt(KeyDefine.PURE_PLAY_COUNT));
            Assert.Equal("gift 250", Shown());
            Assert.Equal("FREE GIFT", GiftText("Title"));
            // Play stays blocked while the gift view is open.
            Assert.False(GameService.is_avalable);
            Do("tap Gift");
            Assert.Equal("YOU GOT!", GiftText("Title"));
            Assert.Equal("250", GiftText("GetStarResult/StarCountText"));
            Do("tap RetryButton");
            Assert.False(View("GiftView").activeSelf);
            // Up to four dialogs are confirmed with their first button; the cap keeps the loop
            // finite if one keeps coming back.
            for (int i = 0; i < 4 && Game.OpenDialog() != null; i++) Do("choose 1");   // notification and star hints
            AssertPlayable();
            NoScriptErrors();
        }

        [Theory]
        [InlineData(3, "", "HINT: DIALOG_TUTORIAL_WILD_MATCH01")]
        [InlineData(3, "matched9", "gift 100")]
        [InlineData(6, "", "HINT: DIALOG_TUTORIAL_NINE_MATCH01")]
        [InlineData(6, "matched9", "movie")]
        [InlineData(7, "matched9", "gift 50")]
        [InlineData(9, "", "")]
        [InlineData(11, "", "")]
        [InlineData(11, "good", "movie")]                               // the 5th good play
        [InlineData(13, "", "INFO: DIALOG_SALES_PREMIUM_PURCHASE")]
        [InlineData(13, "premium", "")]
        [InlineData(18, "", "INFO: DIALOG_REVIEW_ASK")]
        [InlineData(18, "reviewed", "")]
        public void PlayCountEvents_PlayIsAllowedAgainOnceEachIsOver(int play, string saved, string shows)
        {
            // The boot is given play - 1 so that the boot under test is the play-th, as the next
            // assertion checks; the save callback sets the flags each row needs, such as 4 good
            // plays so this one is the 5th.
            BootAfter(play - 1, save: () =>
            {
                if (saved == "matched9") SaveWrapper.setBool(KeyDefine.IS_NORMAL_MATCHED_9, true);
                if (saved == "premium") SaveWrapper.setBool(KeyDefine.IS_PURCHASED_REMOVE_ADS, true);
                if (saved == "reviewed") SaveWrapper.setBool(KeyDefine.REVIEW_DONE, true);
                if (saved == "good") { SaveWrapper.setInt(KeyDefine.GOOD_PLAY_COUNT, 4); SaveWrapper.setBool(KeyDefine.IS_PASS_SCORE_GAME, true); }
            });
            Assert.Equal(play, PlayManager.pure_play_count);
            Assert.Equal(Text(shows), Shown());
            // Whatever opened is closed: the gift taken and then closed, the movie view closed, or
            // a dialog answered with its last button, which is OK for a one-button hint and CANCEL
            // otherwise.
            if (View("GiftView").activeSelf) Do("tap Gift", "tap RetryButton");
            else if (View("MovieRewardView").activeSelf) Do("tap CloseButton");
            else if (shows != "") Do("choose " + Game.DialogButtons(Game.OpenDialog()).Count);   // OK of a hint, else CANCEL
            Assert.Equal("", Shown());
            AssertPlayable();
            NoScriptErrors();
        }

        /// <summary>Pauses, then moves the times the pause saved that many seconds into the past.</summary>
        void PausedSecondsAgo(int seconds)
        {
            Do("pause");
            // Moving both saved times back by the same amount acts as if the app had been away
            // that long, without real waiting.
            foreach (var key in new[] { KeyDefine.DATETIME_APP_QUIT, KeyDefine.DATETIME_LN_GOAL })
                TimeClass.saveDateTime(key, TimeClass.loadDateTime(key).AddSeconds(-seconds));
        }

        [Fact]
        public void AResumeAfterTheGoalTimeOpensAFreeGiftOf100()
        {
            BootAfter(10, save: () => SaveWrapper.setInt(KeyDefine.TOTAL_WAIT_SEC, 500));
            // With no gifts got the goal is 15 minutes less the 500 s already waited, so 400 s
            // after the pause; 20 minutes back puts now 800 s past it.
            PausedSecondsAgo(20 * 60);
            Do("resume");
            Assert.Equal("gift 100", Shown());
            Assert.Equal("FREE GIFT", GiftText("Title"));
            Assert.Equal(1, SaveWrapper.getInt(KeyDefine.NOTIFICATION_GIFT_GOT_COUNT));
            Assert.Equal(0, SaveWrapper.getInt(KeyDefine.TOTAL_WAIT_SEC));
            NoScriptErrors();
        }

        [Fact]
        public void AResumeBeforeTheGoalTimeAddsTheSecondsWaited()
        {
            BootAfter(10, save: () => SaveWrapper.setInt(KeyDefine.TOTAL_WAIT_SEC, 100));
            // With 100 s waited the goal is 800 s after the pause; 300 s away falls short, so 100
            // + 300 = 400 is saved and no gift is given.
            PausedSecondsAgo(300);
            Do("resume");
            Assert.Equal("", Shown());
            Assert.Equal(400, SaveWrapper.getInt(KeyDefine.TOTAL_WAIT_SEC));
            Assert.Equal(0, SaveWrapper.getInt(KeyDefine.NOTIFICATION_GIFT_GOT_COUNT));
        }

        [Theory]
        [InlineData(0, 0, 15 * 60)]
        [InlineData(2, 0, 30 * 60)]
        [InlineData(3, 0, 3600)]
        [InlineData(5, 0, 3 * 3600)]
        [InlineData(7, 0, 6 * 3600)]
        [InlineData(10, 0, 23 * 3600)]
        [InlineData(0, 600, 300)]      // the seconds already waited are taken off
        [InlineData(0, 1000, 0)]       // never below 0
        public void APauseSetsTheNextGiftTimeByTheGiftsGot(int gifts, int waited, int seconds)
        {
            // The goal grows with the gifts got: 0 gives 15 min, 2 gives 30 min, 3 gives 1 h, 5
            // gives 3 h, 7 gives 6 h and 10 gives 23 h; seconds already waited come off, 900 - 600
            // = 300, and 900 - 1000 is held at 0.
            BootAfter(10, save: () =>
            {
                SaveWrapper.setInt(KeyDefine.NOTIFICATION_GIFT_GOT_COUNT, gifts);
                SaveWrapper.setInt(KeyDefine.TOTAL_WAIT_SEC, waited);
            });
            Do("pause");
            Assert.Equal(seconds, TimeClass.getPassedSeconds(TimeClass.loadDateTime(KeyDefine.DATETIME_LN_GOAL),
                                                             TimeClass.loadDateTime(KeyDefine.DATETIME_APP_QUIT)));
        }

        [Theory]
        [InlineData(true, "gift 250")]
        [InlineData(false, "Hmm...: DIALOG_MOVIE_PLAY_FAILED")]
        public void MovieButtonPlaysTheMovieForA250StarGift_AFailedPlaySaysSo(bool ready, string shows)
        {
            BootAfter(7);                      // the 8th game offers the movie reward
            Assert.Equal("movie", Shown());
            // isInitialized decides whether the video can play.
            UnityEngine.Advertisements.Advertisement.isInitialized = ready;
            Do("tap MoviewRewardButton");
            Assert.Equal(Text(shows), Shown());
            // Only a played video raises the shown event; the failure dialog is closed with its
            // single OK.
            Assert.Equal(ready, Events.Contains("ad: video shown"));
            if (ready) Do("tap Gift", "tap RetryButton");
            else Do("choose 1");
            AssertPlayable();
            NoScriptErrors();
        }

        [Fact]
        public void ResultShareTweetsForA100StarGiftOnceAGame_TheGiftViewSharesThroughSocialConnector()
        {
            // Each of the 5x5 cells gets a fixed red level-1 panel in the order Saved builds, so
            // the restored board is full and the result view opens.
            BootAfter(10, save: () =>          // paused on a full board: the boot restores it, the game is over
            {
                SaveWrapper.setBool(KeyDefine.IS_GAME_UNFINISHED, true);
                for (int c = 0; c < 5; c++)
                    for (int r = 0; r < 5; r++)
                        SaveWrapper.setList(KeyDefine.SAVE_PANEL_ID_ + c + "_" + r,
                            new List<int> { c, r, 1, 0, (int)Panel.COLOR.RED, (int)Panel.STATE.FIXED, 0 });
            });
            Assert.True(View("ResultView").activeSelf);
            Do("tap ShareButton");
            // Sharing first writes a screenshot into the data folder.
            Assert.True(File.Exists(Path.Combine(DataDir, "screenShotNormal.png")));
            Assert.Equal(Text("INFO: DIALOG_TWEET_REWARD01"), Shown());
            Do("choose 1");
            string text = Game.Common.ui.getShareText();
            // Accepting the reward dialog tweets the share text, the app URL and the screenshot
            // path.
            Assert.Contains("tweet: " + text + " " + Define.TRANSFER_APP_URL + " " + Path.Combine(DataDir, "screenShotNormal.png"), Events);
            Assert.Equal("gift 100", Shown());
            Do("tap Gift", "tap ShareButton");
            // The gift view's share goes out as a share, not a tweet.
            Assert.Contains("share: " + text + " " + Path.Combine(DataDir, "screenShotNormal.png"), Events);
            Do("tap RetryButton", "tap ShareButton");  // the result view's again: no second reward
            Assert.Equal("", Shown());
            // A second share from the result view shows no dialog, and exactly one tweet went out.
            Assert.Single(Events, e => e.StartsWith("tweet: "));
            // The points come from the one tweet gift of 100.
            Assert.Equal(100, PointModel.current_point);
            NoScriptErrors();
        }
    }
}
