// Stand-in for Unity Analytics: no analytics service is here, so each event and transaction is
// recorded as it would be sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public struct Event
		{
			public string name;
			public IDictionary<string, object> data;
		}

		public struct Purchase
		{
			public string productId;
			public decimal amount;
			public string currency;
			public string receiptPurchaseData;
			public string signature;
		}

		public static readonly List<Event> events = new List<Event>();
		public static readonly List<Purchase> transactions = new List<Purchase>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			events.Add(new Event { name = customEventName, data = eventData });
		}

		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			transactions.Add(new Purchase { productId = productId, amount = amount, currency = currency, receiptPurchaseData = receiptPurchaseData, signature = signature });
		}
	}
}
