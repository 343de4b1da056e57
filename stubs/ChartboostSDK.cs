// Stand-in for the Chartboost ad SDK (ChartboostSDK): an interstitial caches and closes on a later frame, as the network answers; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();

		public override string ToString() { return "Default"; }
	}

	public static class Chartboost
	{
		private static readonly HashSet<CBLocation> s_cached = new HashSet<CBLocation>();
		private static int s_session = -1;

		private static HashSet<CBLocation> Cached
		{
			get
			{
				if (s_session != Host.Session)
				{
					s_cached.Clear();
					s_session = Host.Session;
				}
				return s_cached;
			}
		}

		public static event Action<CBLocation> didCacheInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;

		public static bool hasInterstitial(CBLocation location) { return Cached.Contains(location); }

		public static void cacheInterstitial(CBLocation location)
		{
			Host.Later(() =>
			{
				Cached.Add(location);
				Raise(didCacheInterstitial, location);
			});
		}

		public static void showInterstitial(CBLocation location)
		{
			// An uncached location is ignored in this stub, whereas Chartboost's showInterstitial
			// loads the ad first and then shows it.
			if (!Cached.Remove(location)) return;
			Host.Record("Chartboost: interstitial shown " + location);
			Host.Later(() => Raise(didCloseInterstitial, location));
		}

		private static void Raise(Action<CBLocation> handlers, CBLocation location)
		{
			if (handlers == null) return;
			foreach (Action<CBLocation> handler in handlers.GetInvocationList())
			{
				if (!(handler.Target is UnityEngine.Object) || (UnityEngine.Object)handler.Target) handler(location);
			}
		}
	}
}
