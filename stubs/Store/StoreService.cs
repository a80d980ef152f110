// Stands in for the app store's billing service (Google Play billing / App Store in-app purchase)
// that the game's PurchaseManager talks to. Plain: it lists a product for each id asked (when the
// network is reachable) and every purchase fails as not paid. Only the tests may switch Paid on.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Jalrara.Tests")]

namespace Store
{
	public class Product
	{
		public string id;
		public string title;
		public string price;
	}

	public static class StoreService
	{
		// Tests only (internal setter): true makes every purchase succeed. Default false; EngineHost.Reset sets it back.
		public static bool Paid { get; internal set; }
		static StoreService() { EngineHost.OnReset += () => Paid = false; }

		// Answers at once: one Product a requested id (title = the id, price "$0.99"), or an empty
		// list when Application.internetReachability is NotReachable.
		public static void RequestProducts(string[] ids, Action<List<Product>> onDone)
		{
			var list = new List<Product>();
			if (Application.internetReachability != NetworkReachability.NotReachable && ids != null)
				foreach (var id in ids) list.Add(new Product { id = id, title = id, price = "$0.99" });
			EngineHost.Record("store: products requested (" + list.Count + " listed)");
			onDone?.Invoke(list);
		}

		// Answers at once: (true, "paid") when Paid, else (false, "not paid").
		public static void Purchase(string id, Action<bool, string> onDone)
		{
			EngineHost.Record("store: purchase " + id + (Paid ? " paid" : " not paid"));
			onDone?.Invoke(Paid, Paid ? "paid" : "not paid");
		}
	}
}
