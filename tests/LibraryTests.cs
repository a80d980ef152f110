// The library pieces, each through its own code on a bare engine (no game booted).
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GoogleMobileAds.Android;
using GoogleMobileAds.Api;
using ObroLin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalrara.Tests
{
    /// <summary>
    /// Each test builds only the parts it needs, so neither Game.Setup nor the reset of the statics
    /// runs; the constructor only points the engine at this test's own temporary folder.
    /// </summary>
    public class LibraryTests : GameTest
    {
        public LibraryTests()
        {
            // The folder is created and set as the data path before Reset, so saved prefs and the
            // written files (screenshot, icon, CSV) all land in the folder that Dispose deletes.
            Directory.CreateDirectory(DataDir);
            EngineHost.DataPath = DataDir;
            EngineHost.Reset();
        }

        [Fact]
        public void NumTextUpdater_CountsUpOverItsDuration_AndShowsUnitsOfTenThousand()
        {
            var text = new GameObject("Count").AddComponent<Text>();
            var updater = text.gameObject.AddComponent<NumTextUpdater>();
            // One frame passes before the count starts, so the new components have run once.
            EngineHost.Step();
            updater.UpdateNum(9919814m, 1f);
            EngineHost.Run(0.5f);
            // Half way through the one-second duration the text is somewhere in the 400s of ten
            // thousands, about half of the final 991.9万, which shows the number rises over time
            // and does not jump straight to the end.
            Assert.Matches(@"^4\d\d\.\d万$", text.text);
            EngineHost.Run(0.6f);
            // After 1.1 s in all the duration is over: 9919814 in units of 10,000 is 991.9814,
            // shown with four figures as 991.9万.
            Assert.Equal("991.9万", text.text);
        }

        /// <summary>
        /// Four figures are kept and the rest cut, not rounded: 12345 is 1.2345万 and shows as
        /// 1.23万, and 99999999 is 9999.9999万 and shows as 9999万; 9999 needs no unit.
        /// </summary>
        [Theory]
        [InlineData(9999, "9999")]
        [InlineData(12345, "1.23万")]
        [InlineData(99999999, "9999万")]
        public void NumStringConverter_KeepsFourFiguresAndTheUnit(long n, string shown) =>
            Assert.Equal(shown, NumStringConverter.NumConvertToDispString(n));

        [Fact]
        public void Randomizer_PicksKeysByWeight_NeverAZeroWeight()
        {
            // The fixed seed makes the 400 draws the same on every run.
            UnityEngine.Random.InitState(3);
            var picks = new Hashtable { { 1, 1 }, { 2, 3 }, { 3, 0 } };
            var drawn = Enumerable.Range(0, 400).Select(_ => Randomizer.makeRandomWithWeight(picks)).ToList();
            Assert.DoesNotContain(3, drawn);
            // Weights 1, 3 and 0 give key 2 three quarters of the draws, about 300 of 400, and the
            // 270 to 330 range allows for spread; key 3, with weight 0, must never be drawn.
            Assert.InRange(drawn.Count(k => k == 2), 270, 330);
        }

        /// <summary>
        /// Prefab makes a template through the host, and the template never shows up among the live
        /// objects, as the next test's lists show; Live gives the names of all live objects in
        /// creation order.
        /// </summary>
        static GameObject Prefab(string name) => EngineHost.MakePrefab(() => new GameObject(name));
        static IEnumerable<string> Live() => EngineHost.AllObjects.Select(o => o.name);

        [Fact]
        public void ObjGenerator_ClonesEveryListedPrefab_RandomObjGeneratorOneUnderItsName()
        {
            var gen = new GameObject("Gen").AddComponent<ObjGenerator>();
            gen.list = new List<GameObject> { Prefab("A"), Prefab("B") };
            gen.Generate();
            // Generate clones every listed prefab in list order, and each clone keeps the engine's
            // "(Clone)" suffix.
            Assert.Equal(new[] { "Gen", "A(Clone)", "B(Clone)" }, Live());

            var holder = new GameObject("Random");
            // The holder stays inactive while its fields are filled, because the pick happens in
            // Awake; activating it runs Awake, which adds exactly one clone, named after
            // instanceObjectName and not after the prefab.
            holder.SetActive(false);
            var random = holder.AddComponent<RandomObjGenerator>();
            random.prefabs = new List<GameObject> { Prefab("C"), Prefab("D") };
            random.instanceObjectName = "Picked";
            holder.SetActive(true);   // Awake
            Assert.Equal(new[] { "Gen", "A(Clone)", "B(Clone)", "Random", "Picked" }, Live());
        }

        [Fact]
        public void Animation_DestroysItsObjectAfterTheStatePlayedOnce()
        {
            var go = new GameObject("Anim", typeof(Animator), typeof(Animation));
            var anim = go.GetComponent<Animation>();
            EngineHost.Run(0.9f);
            Assert.False(anim.IsAnimationEnd());
            // The state ends between 0.9 and 1.1 s. The object is then destroyed, and the engine's
            // overloaded == reports a destroyed object as null.
            EngineHost.Run(0.2f);
            Assert.True(anim.IsAnimationEnd());
            Assert.True(go == null);
        }

        [Fact]
        public void Animation_ShakeMovesTheObject_ThenSettlesWhereItWas()
        {
            var go = new GameObject("Shaken", typeof(Animator), typeof(Animation));
            // Auto destroy is turned off so the object is still there when the test checks where
            // it settles.
            go.GetComponent<Animation>().AUTO_DESTROY = false;
            go.transform.localPosition = new Vector3(1, 2, 0);
            EngineHost.Step();
            // Shake is not public, so it is called through reflection.
            typeof(Animation).GetMethod("Shake", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(go.GetComponent<Animation>(), null);   // as an animation event does
            var seen = new List<Vector3>();
            for (int i = 0; i < 20; i++) { EngineHost.Step(); seen.Add(go.transform.localPosition); }
            Assert.Contains(seen, p => p != new Vector3(1, 2, 0));
            // Every frame of the shake stays within 0.1 of the start on x and on y; the extra
            // 0.0001 allows for float error.
            Assert.All(seen, p => Assert.True(Mathf.Abs(p.x - 1) <= 0.1001f && Mathf.Abs(p.y - 2) <= 0.1001f));
            EngineHost.Run(1f);
            Assert.Equal(new Vector3(1, 2, 0), go.transform.localPosition);
        }

        [Fact]
        public void Particle_IsDestroyedOnceItsSystemStops()
        {
            var go = new GameObject("Sparks", typeof(ParticleSystem), typeof(Particle));
            // As with Animation, the system stops between 0.9 and 1.1 s, and the object is
            // destroyed only after that.
            EngineHost.Run(0.9f);
            Assert.True(go != null);
            EngineHost.Run(0.2f);
            Assert.True(go == null);
        }

        [Fact]
        public void InvisibleGraphic_DrawsNoVertexWhereAnImageDrawsFour()
        {
            // PopulateForHost fills the mesh as a canvas rebuild would: four vertices for an Image
            // quad and none for InvisibleGraphic.
            Assert.Equal(4, new GameObject("I").AddComponent<Image>().PopulateForHost().currentVertCount);
            Assert.Equal(0, new GameObject("G").AddComponent<InvisibleGraphic>().PopulateForHost().currentVertCount);
        }

        [Fact]
        public void RenderTextureCapture_CapturesAfterRender_CallsItsHandler_AndRemovesItself()
        {
            var cam = new GameObject("Main Camera", typeof(Camera));
            var capture = cam.AddComponent<RenderTextureCapture>();
            int called = 0;
            capture.ResultHandler = () => called++;
            EngineHost.Step();
            // Two frames pass, yet the handler must run once, not once per frame; afterwards the
            // texture has the screen's size and the component has removed itself.
            EngineHost.Step();
            Assert.Equal(1, called);
            var tex = Assert.IsType<Texture2D>(capture.Texture);
            Assert.Equal((Screen.width, Screen.height), (tex.width, tex.height));
            Assert.Null(cam.GetComponent<RenderTextureCapture>());
        }

        [Fact]
        public void ScreenShotService_TakeRect_WritesAPngOfTheRectsSize()
        {
            string path = null;
            Tack.ScreenShotService.Instance.TakeRect(new Rect(10, 20, 120, 80), p => path = p);
            EngineHost.Run(0.1f);
            Assert.Equal(Path.Combine(DataDir, "screenShotRect.png"), Path.GetFullPath(path));
            // A PNG starts with an 8-byte signature and then the IHDR chunk's 4-byte length and
            // 4-byte type, so the width sits at byte 16 and the height at byte 20.
            var png = File.ReadAllBytes(path);   // IHDR width and height, big-endian
            Assert.Equal((120, 80), (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))));
        }

        [Fact]
        public void NetworkService_DownloadTexture_HandsOnTheImage()
        {
            string file = Path.Combine(DataDir, "icon.png");
            // The icon is written as a real PNG and fetched through a file URI, so the download
            // needs no network.
            File.WriteAllBytes(file, new Texture2D(5, 3).EncodeToPNG());
            Texture got = null;
            Tack.NetworkService.Instance.downloadTexture(new Uri(file).AbsoluteUri, t => got = t);
            EngineHost.Run(0.1f);
            Assert.Equal((5, 3), (got.width, got.height));
        }

        /// <summary>
        /// The property names match the header columns of rows.csv.
        /// </summary>
        public class Row : MasterBase
        {
            public string key { get; set; }
            public int count { get; set; }
            public float rate { get; set; }
        }

        [Fact]
        public void MasterTableBase_LoadsTheRows_SkipsABadRowWithAWarning_ReadsABlankNumberAsZero_AndAPointInAnyLocale()
        {
            string saved = EngineHost.ResourcesPath;
            var culture = CultureInfo.CurrentCulture;
            try
            {
                EngineHost.ResourcesPath = DataDir;
                // Under de-DE a culture-aware parse would not read "0.5" as one half, so this
                // checks that the table parses numbers the same way in every locale.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // a comma decimal separator
                // Row B has one field too few and must be skipped with a warning, row C's blank
                // count must read as 0, and the trailing empty line must add no row.
                File.WriteAllText(Path.Combine(DataDir, "rows.csv"), "key,count,rate\r\nA,3,0.5\r\nB,4\r\nC,,1.5\r\n\r\n");
                var table = new MasterTableBase<Row>();
                table.Load("rows");
                // Invariant formatting keeps a dot in the expected floats even while the German
                // culture is set.
                Assert.Equal(new[] { "A 3 0.5", "C 0 1.5" }, table.All.Select(r => FormattableString.Invariant($"{r.key} {r.count} {r.rate}")));
                Assert.Contains("Warning: can't load: B,4", Log);
            }
            finally { EngineHost.ResourcesPath = saved; CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void CustomInAppPurchase_ReadsTheProductId_AndRecordsTheResolutionAsItsNumber()
        {
            var java = new AndroidJavaObject("com.example.Purchase");
            // Returns sets what getProductId gives back, and Calls records each call with its
            // arguments in order.
            java.Returns["getProductId"] = "star_pack";
            var purchase = new CustomInAppPurchase(java);
            Assert.Equal("star_pack", purchase.ProductId);
            purchase.RecordResolution(PurchaseResolutionType.RESOLUTION_SUCCESS);
            // The resolution reaches Java as its number, 3 for RESOLUTION_SUCCESS.
            Assert.Equal(new[] { "getProductId()", "recordResolution(3)" }, java.Calls);
        }

        [Fact]
        public void SaveWrapper_KeepsListsAcrossAReload_AndADefaultOnlyWhenTheKeyIsMissing()
        {
            // A missing list reads as empty, not as null.
            Assert.Empty(SaveWrapper.getList<int>("list"));
            SaveWrapper.setList("list", new List<int> { 4, 0, 2 });
            Assert.Equal(7, SaveWrapper.getInt("count", 7));
            // The second call returns 7 and not 9, so the first call saved its default; a default
            // is used only while the key is missing.
            Assert.Equal(7, SaveWrapper.getInt("count", 9));
            // Reset reads PlayerPrefs again from the file, so the list and the count must have
            // been written out, not just kept in memory.
            EngineHost.Reset();   // PlayerPrefs read again from the file
            Assert.Equal(new[] { 4, 0, 2 }, SaveWrapper.getList<int>("list"));
            Assert.True(SaveWrapper.hasKey("count"));
        }

        [Fact]
        public void ADService_ShowsNoInterstitialOnceAdsWereRemoved()
        {
            // Four plays would otherwise make the interstitial due; the purchase flag on its own
            // turns it off.
            SaveWrapper.setInt(KeyDefine.PURE_PLAY_COUNT, 4);
            SaveWrapper.setBool(KeyDefine.IS_PURCHASED_REMOVE_ADS, true);
            Assert.False(ADService.isDisplayInterstitial());
        }

        [Fact]
        public void UnityAdsWrapper_ReportsAFinishedVideoAsTrue_AndAFailedOneAsFalse()
        {
            var results = new List<bool>();
            Assert.False(UnityAdsWrapper.canPlay());
            // Before init, canPlay is false and play hands false to the callback at once; after
            // init the same call hands over true, which gives the order false, true.
            UnityAdsWrapper.play(results.Add);   // not initialized: the video fails
            UnityAdsWrapper.init();
            Assert.True(UnityAdsWrapper.canPlay());
            UnityAdsWrapper.play(results.Add);
            Assert.Equal(new[] { false, true }, results);
        }
    }
}
