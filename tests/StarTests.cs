// The star button and balloons, and the rules under the stars: PointManager's costs, PointModel's limits.
using System;
using System.IO;
using System.Linq;
using JalraraPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalrara.Tests
{
    /// <summary>Helpers of the star, reward and shop tests.</summary>
    public abstract class StarsTest : GameTest
    {
        /// <summary>
        /// Saved keys as earlier plays leave them (the game's own SaveWrapper), then a boot straight to
        /// a new game, counted as play plays + 1: not the first boot, first gesture done, the first
        /// star hint shown, the server notice seen.
        /// </summary>
        protected void BootAfter(int plays, int stars = 0, Action save = null)
        {
            Directory.CreateDirectory(DataDir);
            EngineHost.DataPath = DataDir;
            EngineHost.Reset();
            SaveWrapper.setInt(KeyDefine.BOOT_COUNT, 1);
            SaveWrapper.setString(KeyDefine.CURRENT_VERSION, Define.BUNDLE_VERSION);
            SaveWrapper.setBool(KeyDefine.IS_FIRST_GESTURE_END, true);
            SaveWrapper.setBool(KeyDefine.IS_DISPLAYED_HINT_FIRST_STAR, true);
            SaveWrapper.setInt(KeyDefine.SERVER_NOTICE_ID_ + 1, 99);
            SaveWrapper.setInt(KeyDefine.PURE_PLAY_COUNT, plays);
            SaveWrapper.setInt(KeyDefine.CURRENT_POINT, stars);
            save?.Invoke();
            Boot(4f);
        }

        protected static GameObject View(string name) => GameObject.Find("Canvases/DialogCanvas").transform.Find(name).gameObject;
        protected static string Str(string key, params string[] args) => StringManager.Instance.get(key, args);

        /// <summary>What the game shows: "gift STARS", "movie", "TITLE: MESSAGE" of a dialog, or "".</summary>
        protected static string Shown()
        {
            if (View("GiftView").activeSelf) return "gift " + PointModel.current_point;
            if (View("MovieRewardView").activeSelf) return "movie";
            return Dialog() ?? "";
        }

        /// <summary>"TITLE: KEY" with the key's text in place of the key.</summary>
        protected static string Text(string shown) =>
            shown.Contains(": DIALOG_") ? shown.Substring(0, shown.IndexOf(": ") + 2) + Str(shown.Substring(shown.IndexOf(": ") + 2)) : shown;

        /// <summary>Play is allowed: a hand panel goes onto the board.</summary>
        protected void AssertPlayable()
        {
            Assert.True(GameService.is_avalable);
            int turn = GameService.current_turn;
            Do("drag left 2 2");
            Assert.Equal(turn + 1, GameService.current_turn);
        }
    }

    public class StarTests : StarsTest
    {
        static string Balloons() => string.Join(" ", EngineHost.AllObjects
            .Where(o => o.activeInHierarchy && o.GetComponent<PointBalloon>() != null && Game.OnScreen(o.transform.position))
            .Select(o => o.transform.Find("PointCount").GetComponent<Text>().text));

        static readonly Panel.HAND_POS[] Slots = { Panel.HAND_POS.LEFT, Panel.HAND_POS.CENTER, Panel.HAND_POS.RIGHT };
        static Panel.Param Hand(Panel.HAND_POS slot) => Game.HandPanel(slot).param;

        [Fact]
        public void BalloonsCost250Then500Then999_ATapTurnsThatPanelWild_UntapCloses_NoneAfterThreeUses()
        {
            BootAfter(10, stars: 250 + 500 + 999);
            Do("tap StarButton");
            Assert.Equal("250 250 250", Balloons());
            Assert.False(GameService.is_avalable);
            Do("tap PointBalloon 2");                     // the centre slot's balloon
            Assert.Equal(Panel.WILD_TYPE.COLOR, Hand(Panel.HAND_POS.CENTER).wild_type);
            Assert.Equal(1, Hand(Panel.HAND_POS.CENTER).level);   // level kept
            Assert.Equal(500 + 999, PointModel.current_point);
            Assert.Equal("", Balloons());
            Assert.True(GameService.is_avalable);

            Do("tap StarButton");
            Assert.Equal("500 500", Balloons());           // over the two plain panels only
            Do("tap StarUntapArea");
            Assert.Equal("", Balloons());
            Assert.Equal(500 + 999, PointModel.current_point);

            Do("tap StarButton", "tap PointBalloon 1", "tap StarButton");
            Assert.Equal("999", Balloons());
            Do("tap PointBalloon 1");
            Assert.Equal(0, PointModel.current_point);
            Assert.Equal(3, Slots.Count(s => Hand(s).wild_type == Panel.WILD_TYPE.COLOR));
            Do("drag left 0 0", "tap StarButton");         // a plain panel again, but three uses are spent
            Assert.Equal(Panel.WILD_TYPE.NONE, Hand(Panel.HAND_POS.LEFT).wild_type);
            Assert.Equal("", Balloons());
            Assert.True(GameService.is_avalable);
            NoScriptErrors();
        }

        [Fact]
        public void TooFewStars_TheBalloonOpensTheShop_ClosingItTurnsTheStarButtonOff()
        {
            BootAfter(10, stars: 249);
            Do("tap StarButton", "tap PointBalloon 1");
            Assert.True(View("PurchaseView").activeSelf);
            Assert.Equal(249, PointModel.current_point);
            Assert.Equal(Panel.WILD_TYPE.NONE, Hand(Panel.HAND_POS.LEFT).wild_type);
            Do("tap CloseButton");
            Assert.False(View("PurchaseView").activeSelf);
            Assert.Equal("", Balloons());
            AssertPlayable();
            NoScriptErrors();
        }

        [Fact]
        public void AStarTapWhileTheMenuButtonShakes_StillOpensTheBalloons_AndLocksNoButton()
        {
            BootAfter(10, stars: 250);
            Game.Drag(Panel.HAND_POS.LEFT, 0, 0);                         // while it is fixed, the menu button only shakes
            Assert.Equal("pressed MenuButton", Game.Tap("MenuButton"));
            Assert.Equal("pressed StarButton", Game.Tap("StarButton"));
            EngineHost.Run(2f);
            Assert.Equal("250 250 250", Balloons());
            Do("tap StarUntapArea", "tap MenuButton");
            Assert.True(Game.Common.ui.is_menu_on);
            NoScriptErrors();
        }

        [Fact]
        public void StarButtonStaysOffUntilTheFirstStarHintWasShown()
        {
            BootAfter(10, stars: 999, save: () => SaveWrapper.setBool(KeyDefine.IS_DISPLAYED_HINT_FIRST_STAR, false));
            Assert.Equal("StarButton is not interactable", Game.Tap("StarButton"));
            EngineHost.Run(1f);
            Assert.Equal("", Balloons());
            NoScriptErrors();
        }

        [Theory]
        [InlineData(999000, 5000, 999999)]   // gains stop at MAX_VAL
        [InlineData(100, -500, 0)]           // never below MIN_VAL
        public void PointModelKeepsStarsWithinItsLimits(int start, int change, int expected)
        {
            BootAfter(10, stars: start);
            Game.Common.point.gainPoint(change);
            Assert.Equal(expected, PointModel.current_point);
            Assert.Equal(expected, SaveWrapper.getInt(KeyDefine.CURRENT_POINT));
        }

        [Theory]
        [InlineData(250, 250, true)]
        [InlineData(249, 250, false)]
        public void PointModelIsEnoughFromTheExactCost(int stars, int value, bool enough)
        {
            BootAfter(10, stars: stars);
            Assert.Equal(enough, Game.Common.point.isPointEnough(value));
        }
    }
}
