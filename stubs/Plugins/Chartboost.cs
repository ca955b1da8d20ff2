// Stand-in for the Chartboost ad SDK: cached interstitials and more-apps pages that show for a second of game time.
using System;
using System.Collections.Generic;

namespace Chartboost
{
	public static class CBManager
	{
		public enum CBImpressionError
		{
		}

		public static event Action didCacheMoreAppsEvent;
#pragma warning disable 0414 // caching never fails here, so this is never raised
		public static event Action<CBImpressionError> didFailToLoadMoreAppsEvent;
#pragma warning restore 0414
		public static event Action<string> didCloseInterstitialEvent;
		public static event Action didCloseMoreAppsEvent;

		internal static void CachedMoreApps()
		{
			if(didCacheMoreAppsEvent != null) didCacheMoreAppsEvent();
		}

		internal static void ClosedInterstitial(string location)
		{
			if(didCloseInterstitialEvent != null) didCloseInterstitialEvent(location);
		}

		internal static void ClosedMoreApps()
		{
			if(didCloseMoreAppsEvent != null) didCloseMoreAppsEvent();
		}

		internal static void DropHandlers()
		{
			didCacheMoreAppsEvent = null;
			didFailToLoadMoreAppsEvent = null;
			didCloseInterstitialEvent = null;
			didCloseMoreAppsEvent = null;
		}
	}

	public static class CBBinding
	{
		private static HashSet<string> cachedInterstitials = new HashSet<string>();
		private static bool moreAppsCached;
		/// <summary>
		/// Closes the ad that is showing; null when none is.
		/// </summary>
		private static Action closeShowing;

		public static void init(string appId, string appSignature)
		{
			Console.WriteLine("[Chartboost] init " + appId);
			DropState();
		}

		public static void pause(bool paused)
		{
			Console.WriteLine("[Chartboost] pause " + paused);
		}

		public static void destroy()
		{
			Console.WriteLine("[Chartboost] destroy");
			DropState();
			CBManager.DropHandlers();
		}

		public static void cacheInterstitial(string location)
		{
			Console.WriteLine("[Chartboost] cached interstitial " + location);
			cachedInterstitials.Add(location);
		}

		public static bool hasCachedInterstitial(string location)
		{
			return cachedInterstitials.Contains(location);
		}

		public static void showInterstitial(string location)
		{
			cachedInterstitials.Remove(location);
			Show("interstitial " + location, delegate { CBManager.ClosedInterstitial(location); });
		}

		public static void cacheMoreApps()
		{
			Console.WriteLine("[Chartboost] cached more apps");
			moreAppsCached = true;
			CBManager.CachedMoreApps();
		}

		public static bool hasCachedMoreApps()
		{
			return moreAppsCached;
		}

		public static void showMoreApps()
		{
			moreAppsCached = false;
			Show("more apps", CBManager.ClosedMoreApps);
		}

		/// <summary>
		/// The back key closes a showing ad and is taken; otherwise it is left to the game.
		/// </summary>
		public static bool onBackPressed()
		{
			if(closeShowing == null)
			{
				return false;
			}
			closeShowing();
			return true;
		}

		private static void Show(string what, Action onClosed)
		{
			Console.WriteLine("[Chartboost] showing " + what);
			Action close = null;
			close = delegate
			{
				// A close that comes after the back key or destroy finds another ad or none showing.
				if(!ReferenceEquals(closeShowing, close)) return;
				closeShowing = null;
				Console.WriteLine("[Chartboost] closed " + what);
				onClosed();
			};
			closeShowing = close;
			PluginRunner.Later(1f, close);
		}

		private static void DropState()
		{
			cachedInterstitials.Clear();
			moreAppsCached = false;
			closeShowing = null;
		}
	}
}
