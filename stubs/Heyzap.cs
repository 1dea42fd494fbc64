// Stand-in for the Heyzap ad SDK: there is no ad network here. fetch readies a tag, show puts the
// ad "on screen" (one printed line) and reports to the display listener, and the ad stays until
// the player closes it (the host's close command calls HZAd.Close). The network has no ad for the
// tag that the setting HEYZAP_NO_FILL names, so fetching it readies nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
	public delegate void AdDisplayListener(string state, string tag);

	public static class HeyzapAds
	{
		public static void start(string publisherId, int options) { Debug.Log("Heyzap: started"); }
	}

	public class HZAd
	{
		internal static readonly HZAd Interstitial = new HZAd("interstitial", false, false);
		internal static readonly HZAd Incentivized = new HZAd("rewarded video", true, true);
		internal static readonly HZAd Video = new HZAd("video", true, false);
		public static HZAd onScreen;
		private static string shownTag;
		internal AdDisplayListener listener;
		private readonly HashSet<string> fetched;
		private readonly string kind;
		private readonly bool rewarded;

		private HZAd(string kind, bool needsFetch, bool rewarded)
		{
			this.kind = kind;
			this.rewarded = rewarded;
			fetched = needsFetch ? new HashSet<string>() : null;
		}

		internal void Fetch(string tag)
		{
			if (Environment.GetEnvironmentVariable("HEYZAP_NO_FILL") != tag) fetched.Add(tag);
		}

		internal void Show(string tag)
		{
			if (fetched != null && !fetched.Contains(tag))
			{
				Debug.Log("Heyzap: no " + kind + " ad ready for " + tag);
				Report("failed", tag);
				return;
			}
			onScreen = this;
			shownTag = tag;
			Debug.Log("Heyzap: " + kind + " ad " + tag + " on screen");
			Report("show", tag);
			Report("audio_starting", tag);
		}

		private void Report(string state, string tag)
		{
			if (listener != null) listener(state, tag);
		}

		/// <summary>The player closes the ad on screen.</summary>
		public static void Close()
		{
			HZAd ad = onScreen;
			if (ad == null) return;
			onScreen = null;
			Debug.Log("Heyzap: " + ad.kind + " ad closed");
			ad.Report("audio_finished", shownTag);
			if (ad.rewarded) ad.Report("incentivized_result_complete", shownTag);
			ad.Report("hide", shownTag);
		}

		internal static void Reset()
		{
			onScreen = null;
			foreach (HZAd ad in new[] { Interstitial, Incentivized, Video })
			{
				ad.listener = null;
				if (ad.fetched != null) ad.fetched.Clear();
			}
		}
	}

	public static class HZInterstitialAd
	{
		public static void setDisplayListener(AdDisplayListener listener) { HZAd.Interstitial.listener = listener; }
		public static void show(string tag) { HZAd.Interstitial.Show(tag); }
	}

	public static class HZIncentivizedAd
	{
		public static void setDisplayListener(AdDisplayListener listener) { HZAd.Incentivized.listener = listener; }
		public static void fetch(string tag) { HZAd.Incentivized.Fetch(tag); }
		public static void show(string tag) { HZAd.Incentivized.Show(tag); }
	}

	public static class HZVideoAd
	{
		public static void fetch(string tag) { HZAd.Video.Fetch(tag); }
		public static void show(string tag) { HZAd.Video.Show(tag); }
	}
}
