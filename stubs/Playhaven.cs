// Stand-in for the Playhaven SDK (cross-promotion and more-games placements). There is no content
// server here: a content request ends as dismissed with no content (before init, as failed). The
// badge count of a placement is the setting PLAYHAVEN_BADGE_<placement>, 0 when unset.
using System;
using UnityEngine;

public static class Playhaven
{
	internal static bool ready;

	public static void init(string token, string secret, object options)
	{
		ready = true;
		Debug.Log("Playhaven: initialised");
	}

	public static void requestAppOpen() { Debug.Log("Playhaven: app open"); }

	public static void getContentBadgeNumber(string placement)
	{
		int count;
		int.TryParse(Environment.GetEnvironmentVariable("PLAYHAVEN_BADGE_" + placement), out count);
		if (PlayhavenManager.badgeCountRequestSucceededEvent != null) PlayhavenManager.badgeCountRequestSucceededEvent(count);
	}

	public static void sendContentRequest(string placement, bool showsOverlayImmediately, bool shouldAnimate, object options)
	{
		Debug.Log("Playhaven: content request " + placement);
		if (!ready)
		{
			if (PlayhavenManager.contentRequestFailedEvent != null) PlayhavenManager.contentRequestFailedEvent(placement, "not initialised");
		}
		else if (PlayhavenManager.contentDismissedEvent != null)
		{
			PlayhavenManager.contentDismissedEvent(placement, "NoContentTriggeredDismiss");
		}
	}
}

public static class PlayhavenManager
{
	public static Action<int> badgeCountRequestSucceededEvent;
	public static Action<string> badgeCountRequestFailedEvent;
	public static Action<string, string> contentRequestFailedEvent;
	public static Action<string, string> contentDismissedEvent;
}
