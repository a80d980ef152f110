/*
 * Wraps an Android Java purchase object so managed code can read its product ID and record its
 * resolution; each member calls straight through to the Java object.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Android
{
    class CustomInAppPurchase : ICustomInAppPurchase
    {
        private AndroidJavaObject purchase;

        public CustomInAppPurchase(AndroidJavaObject purchase)
        {
            this.purchase = purchase;
        }

        public string ProductId
        {
            get
            {
                return purchase.Call<string>("getProductId");
            }
        }

        public void RecordResolution(PurchaseResolutionType resolution)
        {
            // The enum is cast to its integer value, so the Java method receives a number rather
            // than a name.
            purchase.Call("recordResolution", (int)resolution);
        }
    }
}
