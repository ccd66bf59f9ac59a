// Stand-in for the Heyzap rewarded-ad SDK: no ad network is reached. Fetch makes an ad ready, Show plays it
// at once and tells the display listener how it ended; the ad is then used up until the next Fetch. Offline,
// as on a phone without a connection, Fetch gives no ad.
using System;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public static void Start(string publisherId, int options)
		{
		}

		public static void ShowMediationTestSuite()
		{
			Console.WriteLine("Heyzap mediation test suite opened");
		}
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		static bool ready;
		static AdDisplayListener listener;

		// A test's own call, or the player closing the ad early, sets how the next ad ends:
		// "incentivized_result_incomplete" or "failed".
		public static string NextResult;
		public static bool Offline;

		public static void Fetch()
		{
			ready = !Offline;
		}

		public static bool IsAvailable()
		{
			return ready;
		}

		public static void Show()
		{
			if (!ready)
			{
				return;
			}
			ready = false;
			string result = NextResult ?? "incentivized_result_complete";
			NextResult = null;
			Console.WriteLine("Rewarded ad played: " + result);
			listener?.Invoke(result, "default");
		}

		public static void SetDisplayListener(AdDisplayListener displayListener)
		{
			listener = displayListener;
		}
	}
}
