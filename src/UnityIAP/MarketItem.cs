/*
 * Holds one store product's id, localized title, price string and numeric price for display, built
 * in the store initialization callback.
 */
using UnityEngine;
using System;

namespace UnityIAP
{
	public class MarketItem {

		public string marketTitle;
		public string marketStringPriceAndCurrency;
		public string productId;
		public double marketPrice;

		public MarketItem(string prodID, string title, string priceString, decimal price) {
			this.productId = prodID;
			this.marketTitle = title;
			this.marketStringPriceAndCurrency = priceString;
			// The store's decimal price is stored as a double.
			this.marketPrice = Convert.ToDouble (price);
		}
	}
}
