// The rules the board jobs rest on: PanelManager's matching (wild panels, two colours around a
// wild, merge bonuses), DeckManager's level and next colour by turn, PanelMover's drop target,
// ScoreModel's score and rank.
using JalraraPlayer;
using UnityEngine;
using Xunit;

namespace Jalrara.Tests
{
    public class BoardRuleTests : BoardGameTest
    {
        // a panel not merged stays on the board and the slot gets the announced BEIGE; a merged one
        // goes back to its slot (one level up, or wild by a bonus) and takes the matched panels along
        [Theory]
        // same colour and level, in a row or a column, two cells each way at most
        [InlineData("0,0:BLUE1 1,0:BLUE1", "RED1", "2,0", "0,0:BLUE1 1,0:BLUE1 2,0:RED1", "BEIGE1 BLUE1 BLUE1")]
        [InlineData("0,0:RED2 1,0:RED2", "RED1", "2,0", "0,0:RED2 1,0:RED2 2,0:RED1", "BEIGE1 BLUE1 BLUE1")]
        [InlineData("1,0:RED1 3,0:RED1", "RED1", "2,0", "", "RED2 BLUE1 BLUE1")]
        [InlineData("2,1:RED1 2,3:RED1", "RED1", "2,2", "", "RED2 BLUE1 BLUE1")]
        [InlineData("1,0:RED1 2,0:RED1 3,0:RED1", "RED1", "0,0", "3,0:RED1", "RED2 BLUE1 BLUE1")]
        // a colour wild matches its level, a number wild its colour
        [InlineData("0,0:RED1 1,0:RED1", "WILD1", "2,0", "", "RED2 BLUE1 BLUE1")]
        [InlineData("0,0:RED2 1,0:RED2", "WILD1", "2,0", "0,0:RED2 1,0:RED2 2,0:WILD1", "BEIGE1 BLUE1 BLUE1")]
        [InlineData("0,0:RED3 1,0:RED3", "RED1*", "2,0", "", "RED2 BLUE1 BLUE1")]
        [InlineData("0,0:RED3 1,0:RED3", "BLUE1*", "2,0", "0,0:RED3 1,0:RED3 2,0:BLUE1*", "BEIGE1 BLUE1 BLUE1")]
        [InlineData("0,0:RED1 1,0:WILD1", "RED1", "2,0", "", "RED2 BLUE1 BLUE1")]
        [InlineData("0,0:BLUE1 1,0:WILD1", "RED1", "2,0", "0,0:BLUE1 1,0:WILD1 2,0:RED1", "BEIGE1 BLUE1 BLUE1")]
        [InlineData("0,0:BLUE1 1,0:RED1", "WILD1", "2,0", "0,0:BLUE1 1,0:RED1 2,0:WILD1", "BEIGE1 BLUE1 BLUE1")]
        // two colours around a wild: three keep the larger side, two match nothing, four all match
        [InlineData("0,0:RED1 1,0:RED1 3,0:BLUE1", "WILD1", "2,0", "3,0:BLUE1", "RED2 BLUE1 BLUE1")]
        [InlineData("0,2:RED1 0,3:RED1 0,0:BLUE1", "WILD1", "0,1", "0,0:BLUE1", "RED2 BLUE1 BLUE1")]
        [InlineData("0,0:RED1 2,0:BLUE1", "WILD1", "1,0", "0,0:RED1 1,0:WILD1 2,0:BLUE1", "BEIGE1 BLUE1 BLUE1")]
        [InlineData("0,0:WILD1 1,0:RED1 3,0:BLUE1", "WILD1", "2,0", "3,0:BLUE1", "RED2 BLUE1 BLUE1")]
        [InlineData("0,0:RED1 1,0:WILD1 3,0:BLUE1", "WILD1", "2,0", "", "WILD2 BLUE1 BLUE1")]
        // 5, 7, 9 panels or 3, 5 wilds turn one, two, three hand panels wild: the placed one first
        [InlineData("1,2:RED1 3,2:RED1 2,1:RED1 2,3:RED1", "RED1", "2,2", "", "WILD2 BLUE1 BLUE1")]
        [InlineData("0,2:RED1 1,2:RED1 3,2:RED1 4,2:RED1 2,3:RED1 2,4:RED1", "RED1", "2,2", "", "WILD2 WILD2 BLUE1", "center")]
        [InlineData("0,2:RED1 1,2:RED1 3,2:RED1 4,2:RED1 2,0:RED1 2,1:RED1 2,3:RED1 2,4:RED1", "RED1", "2,2", "", "WILD2 WILD2 WILD2", "right")]
        [InlineData("0,0:WILD1 1,0:WILD1", "WILD1", "2,0", "", "WILD2 BLUE1 BLUE1")]
        [InlineData("0,0:WILD1 1,0:WILD1 3,0:WILD1 4,0:WILD1", "WILD1", "2,0", "", "WILD2 WILD2 BLUE1")]
        public void APlacedPanelMatchesAsTheRulesSay(string board, string placed, string at, string boardAfter, string handAfter, string slot = "left")
        {
            int i = System.Array.IndexOf(new[] { "left", "center", "right" }, slot);
            var hand = new[] { "BLUE1", "BLUE1", "BLUE1" };
            hand[i] = placed;
            Resume(board, string.Join(" ", hand));
            Place(slot, at[0] - '0', at[2] - '0');
            Assert.Equal(boardAfter, Board());
            Assert.Equal(handAfter, Hand());
            NoScriptErrors();
        }

        [Theory]
        [InlineData(8, 1, false)]
        [InlineData(16, 2, false)]
        [InlineData(20, 1, true)]
        [InlineData(100, 3, true)]
        [InlineData(101, 1, false)]
        public void TheDealtLevelAndTheNextColourFollowTheTurn(int turn, int level, bool nextWild)
        {
            Resume("4,4:GREEN1", turn: turn);
            Place("left", 0, 0);
            Assert.Equal("BEIGE" + level, Spec(Game.HandPanel(Panel.HAND_POS.LEFT)));
            Assert.Equal(nextWild, Game.Jalrara.deck.nextPanelColor == Panel.COLOR.WILD);
        }

        [Fact]
        public void APanelDroppedExactlyOnACellCentreFixesThere()
        {
            Resume("4,4:GREEN1", "RED1 BLUE1 BLUE1");
            var panel = Game.HandPanel(Panel.HAND_POS.LEFT).gameObject;
            // a finger at whole pixels (120, 188) holds the panel 1.8 above it: at (-2, -2), cell 0,0's centre
            var from = Camera.main.WorldToScreenPoint(panel.transform.position);
            EngineHost.MouseDown(panel, from);
            for (int i = 1; i <= 20; i++)
            {
                EngineHost.Step();
                EngineHost.MouseDrag(panel, Vector3.Lerp(from, new Vector3(120, 188, 0), i / 20f));
            }
            Assert.Equal(new Vector3(-2, -2, 0), panel.transform.position);
            EngineHost.MouseUp(panel, new Vector3(120, 188, 0));
            EngineHost.Run(2f);
            Assert.Equal("0,0:RED1 4,4:GREEN1", Board());
        }

        [Theory]
        [InlineData(1, 3, 30)]
        [InlineData(1, 9, 1350)]
        [InlineData(2, 3, 180)]
        [InlineData(3, 4, 1620)]
        public void ScoreGrowsWithTheMatchCountAndThreefoldALevel(int level, int count, int score) =>
            Assert.Equal(score, new GameObject("s").AddComponent<ScoreModel>().calcScore(level, count));

        [Theory]
        [InlineData(0, "E")]
        [InlineData(29, "E")]
        [InlineData(30, "D")]
        [InlineData(70, "C")]
        [InlineData(100, "C")]
        [InlineData(400, "C+")]
        [InlineData(700, "C++")]
        [InlineData(1000, "B")]
        [InlineData(4500, "SS+")]
        [InlineData(12700, "SUPER A++")]
        [InlineData(99999, "KING OF GOD++")]
        public void TheRankReadsTheScoreDigits(int score, string rank) =>
            Assert.Equal(rank, new GameObject("s").AddComponent<ScoreModel>().getScoreRank(score));
    }
}
