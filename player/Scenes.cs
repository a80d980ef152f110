// The engine scenes and prefabs, built in code: only the names, components, tags, field values and
// button wiring that the scripts look up. Units: world 1 = 100 px; UI children are
// placed in canvas pixels (anchoredPosition), the screen is 640x1136 with (0,0) at its centre.
using System;
using UnityEngine;
using UnityEngine.UI;
using Disposable;
using Jalrara;
using ObroLin;
using Sick;

namespace JalraraPlayer
{
    public static class Scenes
    {
        public static void RegisterAll()
        {
            EngineHost.RegisterScene("pv", BuildPv);
            EngineHost.RegisterScene("main", BuildMain);
            Prefabs.RegisterAll();
        }

        // ------------------------------------------------------------------ helpers

        /// <summary>A new object under parent (null: a root) with the given components, in order.</summary>
        public static GameObject Obj(string name, GameObject parent, params Type[] components)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        public static GameObject At(this GameObject go, float x, float y)
        {
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        public static T Get<T>(this GameObject go) where T : Component => go.GetComponent<T>();

        /// <summary>A UI text (canvas pixels).</summary>
        public static GameObject Txt(string name, GameObject parent, float x, float y, string text, int size = 40, params Type[] more)
        {
            var go = Obj(name, parent, typeof(Text)).At(x, y);
            var t = go.Get<Text>();
            t.text = text;
            t.fontSize = size;
            t.alignment = TextAnchor.MiddleCenter;
            foreach (var m in more) go.AddComponent(m);
            return go;
        }

        /// <summary>
        /// A UI button as the inspector wires it: onClick calls target.method, with the button's
        /// own object as the argument when passSelf (the views' onButtonClick(GameObject)).
        /// Persistent listeners follow clones, so prefab buttons call their own view.
        /// </summary>
        public static GameObject Btn(string name, GameObject parent, float x, float y, Component target,
            string method = "onButtonClick", bool passSelf = true, string label = null)
        {
            var go = Obj(name, parent, typeof(Image), typeof(Button)).At(x, y);
            go.Get<Button>().onClick.AddPersistentListener(target, method, passSelf ? go : null);
            if (label != null) Txt("Text", go, 0, 0, label, 32);
            return go;
        }

        public static GameObject Img(string name, GameObject parent, float x, float y, string sprite = null, float alpha = 1f)
        {
            var go = Obj(name, parent, typeof(Image)).At(x, y);
            var image = go.Get<Image>();
            if (sprite != null) image.sprite = Resources.Load<Sprite>(sprite);
            image.color = new Color(1f, 1f, 1f, alpha);
            return go;
        }

        static GameObject Sprite(string name, GameObject parent, float x, float y, Color color, params Type[] more)
        {
            var go = Obj(name, parent, typeof(SpriteRenderer)).At(x, y);
            go.Get<SpriteRenderer>().color = color;
            foreach (var m in more) go.AddComponent(m);
            return go;
        }

        static void MainCamera()
        {
            var cam = Obj("Main Camera", null, typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
        }

        // ------------------------------------------------------------------ scene "pv"

        /// <summary>The logo scene: PVLogoMove spells the logo on the first boot, then loads "main".</summary>
        static void BuildPv()
        {
            MainCamera();
            Obj("SoundManager", null, typeof(SoundManager));
            for (int i = 1; i <= 6; i++)
            {
                // letters start invisible and small; _popIn fades them in and pops them to 0.8
                var letter = Sprite("logo_spell0" + i, null, -1.5f + 0.6f * (i - 1), 0.5f, new Color(1f, 1f, 1f, 0f));
                letter.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
            Obj("PVLogoMove", null, typeof(PVLogoMove));
        }

        // ------------------------------------------------------------------ scene "main"

        static void BuildMain()
        {
            MainCamera();
            Obj("GameService", null, typeof(GameService));

            var common = Obj("CommonClasses", null, typeof(CommonClasses), typeof(UIManager), typeof(ScoreModel),
                typeof(PointModel), typeof(PointManager), typeof(SoundManager), typeof(DialogManager), typeof(UIPoolManager),
                typeof(Indicator), typeof(StartGameManager), typeof(PurchaseManager), typeof(ParticleManager),
                typeof(NetworkManager), typeof(FileController), typeof(PlayManager), typeof(GiftManager));
            var ui = common.Get<UIManager>();

            var jalrara = Obj("JalraraClasses", null, typeof(JalraraClasses), typeof(PanelManager), typeof(PositionManager),
                typeof(DeckManager), typeof(FoundationManager));
            Obj("TutorialObjects", null, typeof(TutorialManager));

            // UIManager's menu slides MainBoard and HandPanelList to x 410 and back to x 400 (world),
            // so both sit at x 400; cells and panels keep their world positions from PositionManager.
            var board = Obj("MainBoard", null).At(400, 0);
            var fixedList = Obj("FixedPanelList", board).At(-400, 0);
            var foundationList = Obj("FoundationList", board).At(-400, 0);
            var hand = Obj("HandPanelList", null).At(400, 0);
            jalrara.Get<PanelManager>().fixedPanelList = fixedList;
            jalrara.Get<PanelManager>().handPanelList = hand;
            jalrara.Get<DeckManager>().handPanelList = hand;
            jalrara.Get<FoundationManager>().foundationList = foundationList;

            var canvases = Obj("Canvases", null);
            var uiCanvas = Obj("UICanvas", canvases, typeof(Canvas));
            uiCanvas.Get<Canvas>().sortingOrder = 10;

            // TopUI: slides to x 1000 while the menu is open
            var top = Obj("TopUI", uiCanvas);
            Txt("CurrentScore", top, 0, 420, "0", 270, typeof(ShowCountCycle));
            Btn("MenuButton", top, -250, 520, ui, label: "MENU");
            var star = Btn("StarButton", top, 250, 520, ui);
            Txt("StarRemainText", star, 0, -70, "", 36);

            // MenuUI: buttons wait 610 px to the left of their place and slide in when it opens
            var menu = Obj("MenuUI", uiCanvas);
            const float off = -610f;
            Btn("BackButton", menu, off - 230, 480, ui, label: "BACK");
            Btn("RecommendApp", menu, off + 150, 300, ui);
            Img("RecommendDoodle", menu, off + 150, 380);
            var retry = Btn("RetryButton", menu, off - 150, 300, ui);
            Img("Icon", retry, 0, 0, "Sprite/icon_reload");
            Btn("ShopButton", menu, off, 150, ui, label: "SHOP");
            Btn("RankingButton", menu, off, 30, ui, label: "RANKING");
            Btn("LanguageButton", menu, off, -90, ui, label: "LANGUAGE");
            Btn("ReviewButton", menu, off, -210, ui, label: "REVIEW");
            Btn("InfoButton", menu, off, -330, ui, label: "INFO");
            var sound = Btn("SoundButton", menu, off, 300, ui);
            Img("Icon", sound, 0, 0);

            var under = Obj("UnderUI", uiCanvas);
            Txt("BestScore", under, -200, -500, "0", 36, typeof(ShowCountCycle));
            Txt("CurrentPoint", under, 0, -500, "0", 36, typeof(ShowCountCycle));
            Txt("CurrentTurn", under, 200, -500, "0", 36, typeof(ShowCountCycle));

            // the AdMob test buttons (J29) along the banner strip at the top
            var ads = Obj("AdUI", uiCanvas);
            Btn("AdMobButton", ads, -120, 550, ui, label: "AdMob");
            Btn("InterstitialButton", ads, 120, 550, ui, label: "Interstitial");

            // UIPoolManager clones the merge texts and balloons under UIPoolList; the untap area
            // covers the screen behind the balloons
            var pool = Obj("UIPoolList", uiCanvas);
            common.Get<UIPoolManager>().uiPoolList = pool;
            var untap = Obj("StarUntapArea", pool, typeof(Image), typeof(Button), typeof(StarUntapArea));
            untap.Get<Image>().color = new Color(0, 0, 0, 0);
            untap.Get<Button>().onClick.AddPersistentListener(untap.Get<StarUntapArea>(), "onClickButton");

            var dialogCanvas = Obj("DialogCanvas", canvases, typeof(Canvas));
            dialogCanvas.Get<Canvas>().sortingOrder = 20;

            // BaseCanvas: the logo (shows the next colour to premium players) and its hint
            var baseCanvas = Obj("BaseCanvas", null, typeof(Canvas));
            var logo = Btn("Logo", baseCanvas, 0, 300, ui);
            logo.Get<Image>().sprite = Resources.Load<Sprite>("Sprite/logo_mono");
            Img("HintNextPanel", baseCanvas, 0, 230);

            Obj("StarConfetti", null, typeof(ParticleSystem)).At(0, 2);
            Obj("StarSplash", null, typeof(ParticleSystem)).At(0, 0);

            var adMob = Obj("AdMobManager", null, typeof(AdMobManager)).Get<AdMobManager>();
            adMob.Android_Banner = "ca-app-pub-test/android-banner";
            adMob.Android_Interstitial = "ca-app-pub-test/android-interstitial";
            adMob.ios_Banner = "ca-app-pub-test/ios-banner";
            adMob.ios_Interstitial = "ca-app-pub-test/ios-interstitial";

            var adService = Obj("ADService", null, typeof(ADService)).Get<ADService>();
            adService.adSettingPrefabs = new[] { EngineHost.MakePrefab(Prefabs.UnityAdsSetting) };

            Obj("ServerNotifyModel", null, typeof(ServerNotifyModel));

            // the loading indicator (Indicator finds it by name in Awake, so it starts active)
            var indicator = Obj("Indicator", null, typeof(Canvas));
            Img("Spinner", indicator, 0, 0);
            indicator.Get<Canvas>().sortingOrder = 30;
        }
    }
}
