// The shop, its products and purchases (the store stand-in answers unpaid unless a test sets Paid).
using System.Linq;
using JalraraPlayer;
using Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalrara.Tests
{
    /// <summary>
    /// Drives the shop through the menu as a player would and checks what it shows and what it
    /// leaves saved. Each test boots a saved game with BootAfter, taps MenuButton then ShopButton,
    /// and reads the outcome through Shown, the recorded Events and saved keys. Unpaid purchases
    /// must end in the failure dialog with nothing granted. With StoreService.Paid set, premium
    /// removes ads and a star pack opens its gift unless the stars would pass the limit.
    /// </summary>
    public class ShopTests : StarsTest
    {
        static readonly string[] Products = { "PremiumButton", "BasicButton", "SpecialButton" };
        static string Label(string button) => View("PurchaseView").transform.Find("Container/" + button + "/Text").GetComponent<Text>().text;

        [Fact]
        public void ShopButtonOpensTheProducts_EachPurchaseIsNotPaidAndSaysSo()
        {
            BootAfter(10);
            Do("tap MenuButton", "tap ShopButton");
            Assert.True(View("PurchaseView").activeSelf);
            // Each expected label is the product's localized text followed by " $0.99"; the star
            // counts 1000 and 3000 go in as string arguments, compared in Products order.
            Assert.Equal(new[] { Str("PURCHASE_PREMIUM"), Str("PURCHASE_BASIC", "1000"), Str("PURCHASE_SPECIAL", "3000") }
                .Select(t => t + " $0.99"), Products.Select(Label));
            foreach (var button in Products)
            {
                Do("tap " + button);
                Assert.Equal(Text("Hmm...: DIALOG_PURCHASE_FAILED"), Shown());
                // Answers the failure dialog before the next product is tapped.
                Do("choose 1");
            }
            // The store must be asked once per product, in button order, and each request must end
            // not paid.
            Assert.Equal(new[] { "jalrara_premium", "jalrara_stars_basic", "jalrara_stars_special" }.Select(id => "store: purchase " + id + " not paid"),
                Events.Where(e => e.StartsWith("store: purchase")));
            Assert.False(SaveWrapper.getBool(KeyDefine.IS_PURCHASED_REMOVE_ADS));
            Assert.Equal(0, PointModel.current_point);
            Do("tap CloseButton");
            Assert.False(View("PurchaseView").activeSelf);
            NoScriptErrors();
        }

        [Fact]
        public void ShopButtonWithTheNetworkDownShowsTheNetworkError()
        {
            BootAfter(10);
            // Set after boot but before the shop tap, so the shop refuses to open.
            Application.internetReachability = NetworkReachability.NotReachable;
            Do("tap MenuButton", "tap ShopButton");
            Assert.False(View("PurchaseView").activeSelf);
            Assert.Equal(Text("Hmm...: DIALOG_NETWORK_OFFLINE"), Shown());
            NoScriptErrors();
        }

        [Theory]
        [InlineData("PremiumButton", 0, "THANKS!: DIALOG_PURCHASE_PREMIUM01")]
        [InlineData("BasicButton", 0, "gift 1000")]
        [InlineData("BasicButton", 999000, "Hmm...: DIALOG_PURCHASE_LIMIT")]   // would pass PointModel.MAX_VAL
        public void PaidPurchases_PremiumRemovesAds_AStarPackOpensItsGift(string button, int stars, string shows)
        {
            BootAfter(10, stars: stars);
            Do("tap MenuButton", "tap ShopButton");
            StoreService.Paid = true;
            Do("tap " + button);
            Assert.Equal(Text(shows), Shown());
            // The limit case is refused because 999000 + 1000 = 1000000 passes the 999999 cap: no
            // purchase event, and the shop stays open.
            bool premium = button == "PremiumButton", refused = shows.Contains("LIMIT");
            Assert.Equal(premium, SaveWrapper.getBool(KeyDefine.IS_PURCHASED_REMOVE_ADS));
            Assert.Equal(premium, Events.Contains("ad: banner hidden"));
            Assert.Equal(!refused, Events.Any(e => e.StartsWith("store: purchase")));
            Assert.Equal(!refused, !View("PurchaseView").activeSelf);
            NoScriptErrors();
        }
    }
}
