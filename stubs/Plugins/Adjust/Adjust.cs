// Stands in for the Adjust Unity SDK's Adjust, AdjustConfig and AdjustEvent: the members AdjustManager calls.
using System.Collections.Generic;

namespace com.adjust.sdk
{
	// No tracking server: start keeps its config, and each event tracked is kept in a list. Nothing leaves the machine.
	public static class Adjust
	{
		public static AdjustConfig config;
		public static readonly List<AdjustEvent> tracked = new List<AdjustEvent>();

		public static void start(AdjustConfig adjustConfig) { config = adjustConfig; }

		public static void trackEvent(AdjustEvent adjustEvent) { tracked.Add(adjustEvent); }
	}

	public class AdjustConfig
	{
		public readonly string appToken;
		public readonly AdjustEnvironment environment;

		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			this.appToken = appToken;
			this.environment = environment;
		}
	}

	public class AdjustEvent
	{
		public readonly string eventToken;
		public double? revenue;
		public string currency;
		public string transactionId;

		public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

		public void setRevenue(double amount, string currency)
		{
			this.revenue = amount;
			this.currency = currency;
		}

		public void setTransactionId(string transactionId) { this.transactionId = transactionId; }
	}
}
