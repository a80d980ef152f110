// Board jobs through the start's commands. A board is set up the way the game
// resumes a paused one: saved lists (SaveWrapper.setList) with IS_GAME_UNFINISHED, restored by
// StartGameManager. Panels are written as the start prints them: RED1 (colour, level), WILD1 (a
// colour wild), RED1* (a number wild).
using System.IO;
using System.Linq;
using JalraraPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalrara.Tests
{
    /// <summary>Sets up and reads the board for BoardTests and BoardRuleTests.</summary>
    public abstract class BoardGameTest : GameTest
    {
        /// <summary>
        /// This left, center, right order is the order in which Hand prints the slots.
        /// </summary>
        protected static readonly Panel.HAND_POS[] Slots = { Panel.HAND_POS.LEFT, Panel.HAND_POS.CENTER, Panel.HAND_POS.RIGHT };

        /// <summary>
        /// An empty slot prints "-". A COLOR wild has no star, so it prints as WILD1, and a NUMBER
        /// or NUMBER_AND_COLOR wild gets a trailing "*", as in "RED3*".
        /// </summary>
        protected static string Spec(Panel p) => p == null ? "-" : p.param.color.ToString() + p.param.level +
            (p.param.wild_type == Panel.WILD_TYPE.NUMBER || p.param.wild_type == Panel.WILD_TYPE.NUMBER_AND_COLOR ? "*" : "");

        /// <summary>The fixed panels as "col,row:PANEL ...", by row then column.</summary>
        protected static string Board() => string.Join(" ", Game.Jalrara.panel.fixedPanelList.transform.Cast<Transform>()
            .Select(t => t.GetComponent<Panel>()).OrderBy(p => p.param.row_pos * 5 + p.param.col_pos)
            .Select(p => p.param.col_pos + "," + p.param.row_pos + ":" + Spec(p)));

        /// <summary>
        /// One comparer is shared by the position asserts in BoardTests.
        /// </summary>
        protected static readonly Near Near = new Near();
        protected static string Hand() => string.Join(" ", Slots.Select(s => Spec(Game.HandPanel(s))));

        /// <summary>Boots into a saved game at this turn with this board, hand, score and the next colour BEIGE.</summary>
        protected void Resume(string board, string hand = "BLUE1 BLUE1 BLUE1", int turn = 5, int score = 0)
        {
            Directory.CreateDirectory(DataDir);
            EngineHost.DataPath = DataDir;
            SaveWrapper.setInt(KeyDefine.BOOT_COUNT, 1);
            SaveWrapper.setString(KeyDefine.CURRENT_VERSION, Define.BUNDLE_VERSION);
            SaveWrapper.setBool(KeyDefine.IS_FIRST_GESTURE_END, true);
            SaveWrapper.setBool(KeyDefine.IS_GAME_UNFINISHED, true);
            SaveWrapper.setInt(KeyDefine.LAST_CURRENT_TURN, turn - 1);   // the restored board counts as a turn
            SaveWrapper.setInt(KeyDefine.LAST_CURRENT_SCORE, score);
            SaveWrapper.setInt(KeyDefine.BEST_SCORE, score);
            // Because BEIGE is announced, a placement that does not merge deals BEIGE1 into the
            // emptied slot.
            SaveWrapper.setInt(KeyDefine.NEXT_PANEL_COLOR, (int)Panel.COLOR.BEIGE);
            // RemoveEmptyEntries lets an empty board string restore no fixed panels.
            foreach (var cell in board.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
            {
                // Splitting "2,0:RED1" on ',' and ':' gives ["2", "0", "RED1"].
                var s = cell.Split(',', ':');
                int c = int.Parse(s[0]), r = int.Parse(s[1]);
                SaveWrapper.setList(KeyDefine.SAVE_PANEL_ID_ + c + "_" + r, Saved(c, r, s[2], Panel.STATE.FIXED, 0));
            }
            var h = hand.Split(' ');
            // The hand string needs three entries, or h[i] throws.
            for (int i = 0; i < 3; i++) SaveWrapper.setList(KeyDefine.SAVE_HAND_PANEL_ID_ + i, Saved(0, 0, h[i], Panel.STATE.HAND, i + 1));
            Boot(3.5f);   // the server notice opens at 3 s
            CloseDialogs();
        }

        protected void CloseDialogs()
        {
            // At most five dialogs are answered, each with button 1, and a sixth stays open.
            for (int i = 0; i < 5 && Game.OpenDialog() != null; i++) Do("choose 1");
        }

        /// <summary>Drags the hand panel onto a cell and closes the hints and wow dialogs it brings.</summary>
        protected void Place(string slot, int col, int row)
        {
            Do($"drag {slot} {col} {row}");
            // The hints and wow dialogs are closed so the next placement is not blocked.
            CloseDialogs();
        }
    }

    public class BoardTests : BoardGameTest
    {
        [Fact]
        public void APanelFixesOnAnEmptyCellAndTheAnnouncedColourIsDealt_OffTheBoardOrOnAFullCellItGoesBack()
        {
            Boot();
            var next = Game.Jalrara.deck.nextPanelColor;
            string left = Spec(Game.HandPanel(Panel.HAND_POS.LEFT));
            Place("left", 2, 2);
            Assert.Equal("2,2:" + left, Board());
            // A fresh boot starts at turn 0, and the placement counts as turn 1.
            Assert.Equal(1, GameService.current_turn);
            Assert.Equal(next + "1", Spec(Game.HandPanel(Panel.HAND_POS.LEFT)));

            string hand = Hand();
            // Placing onto the taken cell 2,2 or off the board at 9,9 sends the panel back. Board,
            // hand and turn stay the same, and the slots rest at x 0 and 1.6 with y -3.8.
            Place("center", 2, 2);
            Place("right", 9, 9);
            Assert.Equal("2,2:" + left, Board());
            Assert.Equal(hand, Hand());
            Assert.Equal(new Vector3(0, -3.8f, 0), Game.HandPanel(Panel.HAND_POS.CENTER).transform.position, Near);
            Assert.Equal(new Vector3(1.6f, -3.8f, 0), Game.HandPanel(Panel.HAND_POS.RIGHT).transform.position, Near);
            Assert.Equal(1, GameService.current_turn);
            NoScriptErrors();
        }

        [Fact]
        public void ThreeInALineMergeIntoThePlacedPanelOneLevelUp_ScoreTextAndBest()
        {
            Resume("0,0:RED1 1,0:RED1 4,4:GREEN1", "RED1 BLUE1 BLUE1", score: 100);
            Place("left", 2, 0);
            Assert.Equal("4,4:GREEN1", Board());
            Assert.Equal("RED2 BLUE1 BLUE1", Hand());
            // The score is 100 plus calcScore(1, 3) = 30. Resume saved the best score equal to the
            // score, so 130 becomes the new best.
            Assert.Equal(100 + 30, ScoreModel.current_score);
            Assert.Equal(130, ScoreModel.best_score);
            Assert.Equal(130, SaveWrapper.getInt(KeyDefine.BEST_SCORE));
            Assert.Contains(EngineHost.AllObjects, o => o.name == "MergeScoreText" && o.GetComponent<Text>().text == "+30");
            Assert.Equal(5, GameService.current_turn);   // a merge deals nothing and takes no turn
            NoScriptErrors();
        }

        [Fact]
        public void OnTurn20TheNextPanelIsWild_AWildMatchTurnsThePlacedPanelWild()
        {
            Resume("0,0:RED1 1,0:RED1 3,0:BLUE1 4,0:BLUE1", "BLUE1 WILD1 BLUE1", turn: 20);
            // On turn 20 the BLUE1 merges nothing, and the next colour becomes WILD.
            Place("left", 4, 4);
            Assert.Equal(Panel.COLOR.WILD, Game.Jalrara.deck.nextPanelColor);
            Place("right", 3, 4);
            // The left slot got the BEIGE1 announced before turn 20, and the right slot got the
            // WILD1 announced after it, as a COLOR wild.
            Assert.Equal("BEIGE1 WILD1 WILD1", Hand());
            Assert.Equal(Panel.WILD_TYPE.COLOR, Game.HandPanel(Panel.HAND_POS.RIGHT).param.wild_type);

            Place("center", 2, 0);   // RED RED [wild] BLUE BLUE: four of two colours with the wild, a 5-match
            Assert.Equal("3,4:BLUE1 4,4:BLUE1", Board());
            Assert.Equal("BEIGE1 WILD2 WILD1", Hand());
            NoScriptErrors();
        }

        [Fact]
        public void AFullBoardShowsTheCountedScoreRankAndBest_RetryDealsANewGame()
        {
            // All cells but 2,2 are filled, alternating RED1 and GREEN1. Since both 1 and 5 are
            // odd, no neighbours in a row or column share a colour, so the BLUE1 placed at 2,2
            // fills the board without a match.
            var board = string.Join(" ", Enumerable.Range(0, 25).Where(i => i != 12)
                .Select(i => i % 5 + "," + i / 5 + ":" + (i % 2 == 0 ? "RED1" : "GREEN1")));
            Resume(board, "BLUE1 BLUE1 BLUE1", turn: 24, score: 4500);
            // Drag is used rather than Place, so the result view is not closed.
            Game.Drag(Panel.HAND_POS.LEFT, 2, 2);
            var view = GameObject.Find("Canvases/DialogCanvas").transform.Find("ResultView");
            // Waits up to 120 frames for the result view to appear.
            for (int i = 0; i < 120 && !view.gameObject.activeSelf; i++) EngineHost.Step();
            string Text(string name) => view.Find("Container/" + name).GetComponent<Text>().text;
            Assert.Equal(GameService.STATE.GAMEOVER, GameService.state);
            EngineHost.Run(0.2f);
            // After 0.2 seconds the shown score has counted part of the way, neither 0 nor 4500.
            Assert.InRange(int.Parse(Text("ScoreText")), 1, 4499);   // counting up
            EngineHost.Run(2f);
            Assert.Equal("4500", Text("ScoreText"));
            Assert.Equal("RANK: SS+", Text("RankText"));
            Assert.Equal("BEST: 4500", Text("BestScoreText"));

            Do("tap RetryButton", "wait 2");
            // Retry clears the board, the turn and the score, and deals three level-1 panels.
            Assert.Equal("", Board());
            Assert.Equal(0, GameService.current_turn);
            Assert.Equal(0, ScoreModel.current_score);
            Assert.Equal(3, Hand().Split(' ').Count(p => p.EndsWith("1")));
            Assert.Equal(GameService.STATE.PLAYING, GameService.state);
            NoScriptErrors();
        }

        [Fact]
        public void PauseSavesTheGame_TheNextBootRestoresIt()
        {
            Resume("0,0:RED1 3,1:WILD2 4,4:GREEN3*", "YELLOW2 WILD1 BLUE1", turn: 12, score: 70);
            Game.Common.point.gainPoint(300);
            Place("right", 1, 3);
            string board = Board(), hand = Hand();
            var next = Game.Jalrara.deck.nextPanelColor;
            Do("pause");

            Setup(9);
            EngineHost.Run(3f);
            Assert.Equal(board, Board());
            Assert.Equal(hand, Hand());
            Assert.Equal(next, Game.Jalrara.deck.nextPanelColor);
            // Resume saved turn 11, the restored board counts as turn 12, and the placement makes
            // turn 13.
            Assert.Equal(13, GameService.current_turn);
            Assert.Equal(70, ScoreModel.current_score);
            Assert.Equal(300, PointModel.current_point);
            NoScriptErrors();

            // an empty board resumes at its own turn too
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            Resume("", turn: 4);
            Do("pause");
            Setup(9);
            EngineHost.Run(3f);
            Assert.Equal(4, GameService.current_turn);
        }
    }

    /// <summary>
    /// Compares positions within a distance of 0.001, for the hand slot checks.
    /// </summary>
    public class Near : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.001f;
        /// <summary>
        /// A constant hash puts all vectors in one bucket so that Equals decides. Near-equal
        /// vectors must hash alike.
        /// </summary>
        public int GetHashCode(Vector3 v) => 0;
    }
}
