// Prefabs by Resources path. Built in prefab mode: assets that
// Instantiate clones. Buttons use persistent listeners so each clone calls its own view.
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalrara;
using ObroLin;
using static JalraraPlayer.Scenes;

namespace JalraraPlayer
{
    /// <summary>
    /// Lets the program build the game's prefabs in code: RegisterAll ties each Resources path the
    /// game loads to a factory, and EngineHost calls it to build the object tree. The factories use
    /// the Obj, Txt, Img, Btn, At and Get helpers taken from Scenes through using static. They name
    /// children exactly as the game's scripts and Game's readers look them up, such as Container,
    /// TitleText, MessageText, Text, Icon and PointCount. View builds the dimmed root and Container
    /// shared by the view factories, which then add their buttons wired to that view's script.
    /// </summary>
    public static class Prefabs
    {
        public static void RegisterAll()
        {
            EngineHost.RegisterPrefab("Prefab/jalrara/Panel", Panel);
            EngineHost.RegisterPrefab("Prefab/jalrara/Foundation", Foundation);
            // Lambdas because Faded and Obj take arguments, while the other entries pass the
            // factory method itself.
            EngineHost.RegisterPrefab("Prefab/Tutorial/Hand", () => Faded("Hand", typeof(TutorialHand)));
            EngineHost.RegisterPrefab("Prefab/Tutorial/Arrow", () => Faded("Arrow", typeof(TutorialArrow)));
            EngineHost.RegisterPrefab("Prefab/Vendors/TweetSharer", () => Obj("TweetSharer", null, typeof(UnityTweetSharer.TweetSharer)));
            // Only a bare named object with no script is built for this path.
            EngineHost.RegisterPrefab("Prefab/Vendors/PushNotificationManager", () => Obj("PushNotificationManager", null));
            // The dialog path comes from DialogManager's own constant, so it follows whatever path
            // the game loads.
            EngineHost.RegisterPrefab(DialogManager.PREFAB_PATH, DialogView);
            EngineHost.RegisterPrefab("Prefab/UIs/MergeScoreText", MergeScoreText);
            EngineHost.RegisterPrefab("Prefab/UIs/PointBalloon", PointBalloon);
            EngineHost.RegisterPrefab("Prefab/UIs/InfoView", InfoView);
            EngineHost.RegisterPrefab("Prefab/UIs/LanguageView", LanguageView);
            EngineHost.RegisterPrefab("Prefab/UIs/PurchaseView", PurchaseView);
            EngineHost.RegisterPrefab("Prefab/UIs/ResultView", ResultView);
            EngineHost.RegisterPrefab("Prefab/UIs/GiftView", GiftView);
            EngineHost.RegisterPrefab("Prefab/UIs/MovieRewardView", MovieRewardView);
        }

        // ------------------------------------------------------------------ board

        /// <summary>
        /// A panel: its sprite on top of a dent (its thickness) and a shadow, the level on a canvas.
        /// Panel's fields are set as in the inspector: StartGameManager reads shadow and
        /// defaultDentLocalPos of a restored panel before its Start has run.
        /// </summary>
        static GameObject Panel()
        {
            // global:: picks the SortingLayer component in the global namespace rather than
            // UnityEngine's SortingLayer struct.
            var go = Obj("Panel", null, typeof(SpriteRenderer), typeof(global::SortingLayer), typeof(Jalrara.Panel), typeof(PanelMover));
            go.Get<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/panel");
            // The shadow sits 0.04 right of and 0.1 below the panel and starts fully transparent.
            var shadow = Obj("Shadow", go, typeof(SpriteRenderer), typeof(global::SortingLayer)).At(0.04f, -0.1f);
            shadow.Get<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/panel");
            shadow.Get<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0f);
            // The dent lies 0.06 below the panel; its local position after At is what
            // defaultDentLocalPos records below.
            var dent = Obj("Dent", go, typeof(SpriteRenderer), typeof(global::SortingLayer)).At(0f, -0.06f);
            dent.Get<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/panel");
            var canvas = Obj("Canvas", go, typeof(Canvas));
            var level = Txt("LevelText", canvas, 0, 0, "1", 60);

            var panel = go.Get<Jalrara.Panel>();
            panel.spriteRenderer = go.Get<SpriteRenderer>();
            panel.shadow = shadow.Get<SpriteRenderer>();
            panel.dent = dent.Get<SpriteRenderer>();
            panel.levelText = level.Get<Text>();
            panel.mover = go.Get<PanelMover>();
            panel.defaultDentLocalPos = dent.transform.localPosition;
            return go;
        }

        static GameObject Foundation()
        {
            var go = Obj("Foundation", null, typeof(SpriteRenderer), typeof(Jalrara.Foundation));
            // Tagged Foundation, since the object could otherwise be told apart only by its
            // component.
            go.tag = "Foundation";
            go.Get<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/panel");
            go.Get<SpriteRenderer>().color = Pallete.LIGHTGRAY;
            return go;
        }

        /// <summary>Tutorial hand and arrow: invisible sprites that fade in when set.</summary>
        static GameObject Faded(string name, Type script)
        {
            var go = Obj(name, null, typeof(SpriteRenderer), script);
            // Alpha 0 keeps the sprite invisible until the tutorial script fades it in.
            go.Get<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
            return go;
        }

        /// <summary>
        /// Not registered in RegisterAll; callers build it by calling this method directly.
        /// </summary>
        public static GameObject UnityAdsSetting()
        {
            var go = Obj("UnityAdsSetting", null, typeof(UnityAdsSetting));
            go.Get<UnityAdsSetting>().movieAccount = new UnityAdsSetting.MovieAccount { IOS_ID = "1000001", AN_ID = "1000002" };
            return go;
        }

        // ------------------------------------------------------------------ pooled UI

        static GameObject MergeScoreText()
        {
            var go = Txt("MergeScoreText", null, 0, 0, "", 48, typeof(Jalrara.MergeScoreText));
            // The text starts fully transparent.
            go.Get<Text>().color = new Color(1f, 1f, 1f, 0f);
            return go;
        }

        /// <summary>A star balloon above a hand slot: tapping it calls PointBalloon.onClickBalloon.</summary>
        static GameObject PointBalloon()
        {
            // Placed at (1000, 1000), well past the ±360 x and ±608 y limits of Game.OnScreen on a
            // 640x1136 screen, so State lists no balloon until the game moves it.
            var go = Obj("PointBalloon", null, typeof(Image), typeof(Button), typeof(Jalrara.PointBalloon)).At(1000, 1000);
            go.Get<Button>().onClick.AddPersistentListener(go.Get<Jalrara.PointBalloon>(), "onClickBalloon");
            Img("StarIcon", go, -40, 0, "Sprite/icon_star");
            // PointCount is the child Game.State reads for each balloon's count.
            Txt("PointCount", go, 30, 0, "0", 36);
            return go;
        }

        // ------------------------------------------------------------------ dialogs and views

        /// <summary>
        /// DialogManager's dialog: DialogUI clones the Button and Spacer templates into Container
        /// and hides the templates.
        /// </summary>
        static GameObject DialogView()
        {
            var root = Obj("DialogView", null, typeof(Image), typeof(DialogUI));
            // Half-transparent black across the root, the backdrop that takes taps outside the
            // Container.
            root.Get<Image>().color = new Color(0f, 0f, 0f, 0.5f);
            var c = Obj("Container", root, typeof(Image));
            Txt("TitleText", c, 0, 200, "", 50);
            Img("Image", c, 0, 100);
            Txt("MessageText", c, 0, 0, "", 32);
            // The Button template holds an Icon and a Text child, the two places Game.ButtonLabel
            // reads a label from.
            var button = Obj("Button", c, typeof(Image), typeof(Button)).At(0, -150);
            Img("Icon", button, 0, 0, null, 0f);
            Txt("Text", button, 0, 0, "", 35);
            // The Spacer template carries only a LayoutElement.
            Obj("Spacer", c, typeof(LayoutElement));
            return root;
        }

        /// <summary>A view root (its script on a dimmed backdrop) with a Container.</summary>
        static GameObject View(string name, Type script, out GameObject container, out Component view)
        {
            // The root holds both the backdrop Image and the view's script; view is that script
            // component, which callers pass to Btn so each button is wired to the view.
            var root = Obj(name, null, typeof(Image), script);
            root.Get<Image>().color = new Color(0f, 0f, 0f, 0.5f);
            view = root.GetComponent(script);
            container = Obj("Container", root, typeof(Image));
            return root;
        }

        static GameObject InfoView()
        {
            var root = View("InfoView", typeof(InfoDialog), out var c, out var v);
            Txt("TitleText", c, 0, 350, "INFO", 50);
            // These labels come through TextStringReplacer keys rather than literal text.
            Txt("Text", Btn("AppsButton", c, 0, 200, v), 0, 0, "", 32, typeof(TextStringReplacer)).Get<TextStringReplacer>().key = "INFO_APPS";
            Txt("Text", Btn("WebsiteButton", c, 0, 80, v), 0, 0, "", 32, typeof(TextStringReplacer)).Get<TextStringReplacer>().key = "INFO_WEBSITE";
            Btn("TwitterButton", c, 0, -40, v, label: "Twitter");
            Btn("MailButton", c, 0, -160, v, label: "Mail");
            Btn("CloseButton", c, 0, -300, v, label: "CLOSE");
            return root;
        }

        static GameObject LanguageView()
        {
            var root = View("LanguageView", typeof(LanguageDialog), out var c, out var v);
            Txt("TitleText", c, 0, 380, "LANGUAGE", 50);
            // The codes match those Game.Language accepts, and each button is named by its code,
            // so "tap ja" presses Japanese; the six buttons run from y 260 down to -240 in steps
            // of 100.
            string[] codes = { "ja", "en", "zh_Hans", "zh_Hant", "kr", "de" };
            string[] names = { "日本語", "English", "简体中文", "繁體中文", "한국어", "Deutsch" };
            for (int i = 0; i < codes.Length; i++) Btn(codes[i], c, 0, 260 - i * 100, v, label: names[i]);
            Btn("CloseButton", c, 0, -360, v, label: "CLOSE");
            return root;
        }

        static GameObject PurchaseView()
        {
            var root = View("PurchaseView", typeof(PurchaseDialog), out var c, out var v);
            Txt("TitleText", c, 0, 380, "SHOP", 50);
            Btn("PremiumButton", c, 0, 200, v, label: "");   // PurchaseDialog writes "title price" into Text
            Btn("BasicButton", c, 0, 50, v, label: "");
            Btn("SpecialButton", c, 0, -100, v, label: "");
            Btn("CloseButton", c, 0, -360, v, label: "CLOSE");
            return root;
        }

        static GameObject ResultView()
        {
            var root = View("ResultView", typeof(ResultDialog), out var c, out var v);
            Txt("TitleText", c, 0, 350, "GAME OVER", 50);
            // ScoreText carries ShowCountCycle.
            Txt("ScoreText", c, 0, 200, "0", 120, typeof(ShowCountCycle));
            Txt("RankText", c, 0, 80, "", 40);
            Txt("BestScoreText", c, 0, 0, "", 36);
            // RETRY and SHARE sit side by side at x -120 and 120.
            Btn("RetryButton", c, -120, -250, v, label: "RETRY");
            Btn("ShareButton", c, 120, -250, v, label: "SHARE");
            return root;
        }

        /// <summary>The gift box: tap Gift to open it, then RetryButton (OK or retry) closes it.</summary>
        static GameObject GiftView()
        {
            var root = View("GiftView", typeof(GiftDialog), out var c, out var v);
            Txt("Title", c, 0, 380, "INFO", 50);
            // Gift is a button stacked with four images and given a LayoutElement.
            var gift = Btn("Gift", c, 0, 50, v);
            gift.AddComponent<LayoutElement>();
            foreach (var part in new[] { "GiftUnder", "GiftTop", "GiftRibon", "GiftTouch" }) Img(part, gift, 0, 0);
            // GetStarResult is a plain holder at the Gift's height for the star count and the
            // SHARE and NEXT buttons.
            var result = Obj("GetStarResult", c).At(0, 50);
            Img("StarIcon", result, -100, 0, "Sprite/icon_star");
            Txt("StarCountText", result, 50, 0, "0", 80, typeof(ShowCountCycle));
            Btn("ShareButton", result, -120, -150, v, label: "SHARE");
            Btn("NextButton", result, 120, -150, v, label: "NEXT");
            // RetryButton has no Text child, only an Icon, so Game.ButtonLabel labels it from the
            // icon sprite's name.
            var retry = Btn("RetryButton", c, 0, -250, v);
            Img("Icon", retry, 0, 0, "Sprite/icon_ok");
            // The × close button sits at the top right, at (250, 380).
            Btn("CloseButton", c, 250, 380, v, label: "×");
            return root;
        }

        /// <summary>
        /// MovieRewardDialog finds and answers MoviewRewardButton and CloseButton.
        /// </summary>
        static GameObject MovieRewardView()
        {
            var root = View("MovieRewardView", typeof(MovieRewardDialog), out var c, out var v);
            Txt("TitleText", c, 0, 300, "GIFT!", 50);
            Txt("MessageText", c, 0, 120, "", 32, typeof(TextStringReplacer)).Get<TextStringReplacer>().key = "DIALOG_MOVIE_REWARD01";
            // Tap commands must use this exact spelling of the name.
            Btn("MoviewRewardButton", c, 0, -100, v, label: "MOVIE");
            Btn("CloseButton", c, 0, -250, v, label: "CLOSE");
            return root;
        }
    }
}
