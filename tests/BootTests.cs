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
            Game.Setup(DataDir, 1);
            EngineHost.Run(1f);
            Assert.Equal("pv", EngineHost.ActiveSceneName);
            EngineHost.Run(7f);
            Assert.Equal("main", EngineHost.ActiveSceneName);

            Assert.Equal(GameService.STATE.PLAYING, GameService.state);
            Assert.Equal(3, new[] { Panel.HAND_POS.LEFT, Panel.HAND_POS.CENTER, Panel.HAND_POS.RIGHT }
                .Count(slot => Game.HandPanel(slot) != null));
            Assert.NotEqual(Panel.COLOR.NONE, Game.Jalrara.deck.nextPanelColor);
            Assert.Equal(1, SaveWrapper.getInt(KeyDefine.BOOT_COUNT));
            Assert.True(SaveWrapper.getBool(KeyDefine.SOUND_ON));
            NoScriptErrors();

            Game.Setup(DataDir, 1);
            EngineHost.Step();
            EngineHost.Step();
            Assert.Equal("main", EngineHost.ActiveSceneName);
            EngineHost.Run(5f);
            Assert.Equal(2, SaveWrapper.getInt(KeyDefine.BOOT_COUNT));
            NoScriptErrors();
        }
    }
}
