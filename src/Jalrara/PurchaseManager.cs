/*
 * The shop's link to the app store: asks for the products (premium and two star packs) and keeps
 * the list it gets (empty until the store answers, asked again while empty), and buys one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Store;

namespace Jalrara {
    public class PurchaseManager : MonoBehaviour {
        public static readonly string PREMIUM = "jalrara_premium";
        public static readonly string STARS_BASIC = "jalrara_stars_basic";
        public static readonly string STARS_SPECIAL = "jalrara_stars_special";

        private List<Product> products = new List<Product>();

        private void Start() {
            _request ();
        }

        public List<Product> getList() {
            if (products.Count == 0) {
                _request ();
            }
            return products;
        }

        public void purchase(string id, Action<bool> callback) {
            StoreService.Purchase (id, (bool is_paid, string message) => {
                Debug.Log ("purchase " + id + ": " + message);
                callback (is_paid);
            });
        }

        private void _request() {
            StoreService.RequestProducts (new string[] { PREMIUM, STARS_BASIC, STARS_SPECIAL }, (List<Product> list) => {
                products = list ?? new List<Product>();
            });
        }
    }
}
