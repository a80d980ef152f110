// DialogManager's queue and DialogUI's dialogs, as the game's scripts add them.
using System.Collections.Generic;
using System.Linq;
using JalraraPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using B = DialogManager.BUTTON_TYPE;

namespace Jalrara.Tests
{
    /// <summary>
    /// Queues dialogs straight into DialogManager and reads them back through the open DialogUI.
    /// </summary>
    public class DialogTests : GameTest
    {
        static DialogManager.Param Add(string title, params B[] types)
        {
            var p = DialogManager.createParam();
            p.title = title;
            // With no types given, the buttons stay as createParam set them.
            if (types.Length > 0) p.buttonTypes = types;
            Game.Common.dialog.add(p);
            return p;
        }

        static Transform Part(string path) => Game.OpenDialog().transform.Find("Container/" + path);
        /// <summary>
        /// Counts the dialogs on screen, which is how the tests check that queued dialogs show one
        /// at a time.
        /// </summary>
        static int Shown() => EngineHost.AllObjects.Count(o => o.GetComponent<DialogUI>() != null);

        [Fact]
        public void DialogsAddedAtOnceShowInOrder_CallbackGetsThePressedType_PlayBlockedWhileOpen()
        {
            Boot();
            var pressed = new List<string>();
            foreach (var t in new[] { "A", "B", "C" })
                Add(t, B.OK, B.CANCEL).callback = b => pressed.Add(t + " " + b);
            EngineHost.Run(1f);
            Assert.Equal(1, Shown());
            Assert.Equal("A: ", Dialog());
            Assert.False(Part("Image").gameObject.activeSelf);    // no image_path
            // While a dialog is open the game is not available, so the drag below takes no turn.
            Assert.False(GameService.is_avalable);
            Do("drag left 1 1");                                   // play is blocked: the panel goes back
            Assert.Equal(0, GameService.current_turn);
            Do("choose 2");
            Assert.Equal(1, Shown());
            Assert.Equal("B: ", Dialog());
            // After A's CANCEL, B gets OK and C gets CANCEL. The callbacks record the type that
            // was pressed.
            Do("choose 1", "choose 2");
            Assert.Equal(new[] { "A CANCEL", "B OK", "C CANCEL" }, pressed);
            Assert.Equal(0, Shown());
            Assert.True(GameService.is_avalable);
            Do("drag left 1 1");
            Assert.Equal(1, GameService.current_turn);
            NoScriptErrors();
        }

        [Fact]
        public void EachButtonTypeLooksAsDialogUISetsIt_ImagePathShowsItsSprite()
        {
            Boot();
            Add("T", B.OK, B.DOWNLOAD, B.CANCEL, B.REVIEW, B.MAIL, B.RETRY).image_path = "icon_star";
            EngineHost.Run(1f);
            Assert.Equal("icon_star", Part("Image").GetComponent<Image>().sprite.name);
            var buttons = Game.DialogButtons(Game.OpenDialog());
            Assert.Equal(6, buttons.Count);
            // OK and DOWNLOAD look the same, and CANCEL gets the gray ng icon.
            Look(buttons[0], Pallete.GREEN, "icon_ok", "");
            Look(buttons[1], Pallete.GREEN, "icon_ok", "");
            Look(buttons[2], Pallete.GRAY, "icon_ng", "");
            Look(buttons[3], Pallete.GREEN, null, "Review");
            Look(buttons[4], Pallete.GRAY, null, "Contact us");
            Look(buttons[5], Color.white, null, "");               // RETRY keeps the template's look
            NoScriptErrors();
        }

        static void Look(Button b, Color color, string icon, string label)
        {
            Assert.Equal(color, b.GetComponent<Image>().color);
            var image = b.transform.Find("Icon").GetComponent<Image>();
            Assert.Equal(icon, image.sprite == null ? null : image.sprite.name);
            // A button with no icon has its icon image fully transparent.
            Assert.Equal(icon == null ? 0f : 1f, image.color.a);
            Assert.Equal(label, b.transform.Find("Text").GetComponent<Text>().text);
        }

        [Theory]
        [InlineData(1, "CANCEL")]
        [InlineData(2, null)]       // out of range: nothing is pressed, the dialog stays
        public void BackKeyPressesTheCancelIndexButton_WhenInRange(int cancelIndex, string pressed)
        {
            Boot();
            string got = null;
            var p = Add("T", B.OK, B.CANCEL);
            p.cancel_index = cancelIndex;
            p.callback = b => got = b.ToString();
            EngineHost.Run(1f);
            Do("back");
            Assert.Equal(pressed, got);
            Assert.Equal(pressed == null ? 1 : 0, Shown());
            NoScriptErrors();
        }
    }
}
