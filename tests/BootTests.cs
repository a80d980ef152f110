/*
 * Boots from empty saved data and follows the first boot through the "pv" logo scene into "main",
 * checking the dealt hand and the saved defaults. It then boots again on the same data and checks
 * that the logo is skipped. The second test seeds an older CURRENT_VERSION and checks the steps an
 * update takes on the next boot.
 */
using System.Linq;
using JalraraPlayer;
using UnityEngine;
using Xunit;

namespace Jalrara.Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void FirstBootShowsTheLogoThenDealsAGame_LaterBootsSkipTheLogo()
        {
            Setup(1);
            EngineHost.Run(1f);
            // After one second, the first boot is still on the logo scene.
            Assert.Equal("pv", EngineHost.ActiveSceneName);
            EngineHost.Run(7f);
            Assert.Equal("main", EngineHost.ActiveSceneName);

            Assert.Equal(GameService.STATE.PLAYING, GameService.state);
            Assert.Equal(3, new[] { Panel.HAND_POS.LEFT, Panel.HAND_POS.CENTER, Panel.HAND_POS.RIGHT }
                .Count(slot => Game.HandPanel(slot) != null));
            Assert.NotEqual(Panel.COLOR.NONE, Game.Jalrara.deck.nextPanelColor);
            Assert.Equal(1, SaveWrapper.getInt(KeyDefine.BOOT_COUNT));
            Assert.True(SaveWrapper.getBool(KeyDefine.SOUND_ON));
            Assert.True(SaveWrapper.getBool(KeyDefine.BGM_ON));
            Assert.Equal(Define.BUNDLE_VERSION, SaveWrapper.getString(KeyDefine.FIRST_VERSION));
            NoScriptErrors();

            // Setup runs on the same saved data, so this is a second boot. It reaches "main"
            // within two frames, with no logo.
            Setup(1);
            EngineHost.Step();
            EngineHost.Step();
            Assert.Equal("main", EngineHost.ActiveSceneName);
            EngineHost.Run(5f);
            Assert.Equal(2, SaveWrapper.getInt(KeyDefine.BOOT_COUNT));
            NoScriptErrors();
        }

        [Fact]
        public void AnUpdateKeepsTheBestScoreOfTheOldVersion_ClearsReviewDone_SavesTheNewVersion()
        {
            System.IO.Directory.CreateDirectory(DataDir);
            EngineHost.DataPath = DataDir;
            SaveWrapper.setInt(KeyDefine.BOOT_COUNT, 4);
            SaveWrapper.setString(KeyDefine.CURRENT_VERSION, "0.9.0");
            SaveWrapper.setInt(KeyDefine.BEST_SCORE, 1234);
            SaveWrapper.setBool(KeyDefine.REVIEW_DONE, true);

            Boot(4f);
            // The backup key is built from the old version string, spelled as the game writes it.
            Assert.Equal(1234, SaveWrapper.getInt("buckup_best_score_ver_0.9.0"));
            Assert.False(SaveWrapper.getBool(KeyDefine.REVIEW_DONE));
            Assert.Equal(Define.BUNDLE_VERSION, SaveWrapper.getString(KeyDefine.CURRENT_VERSION));
            // Four saved boots become five.
            Assert.Equal(5, SaveWrapper.getInt(KeyDefine.BOOT_COUNT));
            Assert.Equal(1234, ScoreModel.best_score);
            NoScriptErrors();
        }
    }
}
