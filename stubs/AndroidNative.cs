// Stand-in for Android Native: events, Google Play sign-in, leaderboards and achievements, native
// dialogs, analytics and immersive mode. There is no device or Play service here: each call keeps
// its result in memory, and what the player would see is printed as one line.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
	public delegate void EventHandlerFunction();
	public delegate void DataEventHandlerFunction(CEvent e);

	public class CEvent
	{
		public string name;
		public object data;
		public EventDispatcher dispatcher;
	}

	public class EventDispatcher
	{
		private readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

		public void addEventListener(string eventName, EventHandlerFunction handler) { Listeners(eventName).Add(handler); }
		public void addEventListener(string eventName, DataEventHandlerFunction handler) { Listeners(eventName).Add(handler); }
		public void removeEventListener(string eventName, EventHandlerFunction handler) { Listeners(eventName).Remove(handler); }
		public void removeEventListener(string eventName, DataEventHandlerFunction handler) { Listeners(eventName).Remove(handler); }

		private List<Delegate> Listeners(string eventName)
		{
			if (!listeners.ContainsKey(eventName)) listeners[eventName] = new List<Delegate>();
			return listeners[eventName];
		}

		public void dispatch(string eventName, object data = null)
		{
			CEvent e = new CEvent { name = eventName, data = data, dispatcher = this };
			foreach (Delegate handler in Listeners(eventName).ToArray())
			{
				if (handler is EventHandlerFunction plain) plain();
				else ((DataEventHandlerFunction)handler)(e);
			}
		}
	}
}

/// <summary>One instance per type, made at first use and kept across scene loads.</summary>
public class SA_Singleton<T> : EventDispatcher where T : SA_Singleton<T>, new()
{
	public static T instance
	{
		get
		{
			if (!Engine.singletons.ContainsKey(typeof(T))) Engine.singletons[typeof(T)] = new T();
			return (T)Engine.singletons[typeof(T)];
		}
	}

	public static bool IsDestroyed { get { return false; } }
}

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }
public enum GPBoardTimeSpan { ALL_TIME, TODAY, WEEK }
public enum GPCollectionType { GLOBAL, FRIENDS }
public enum AndroidDialogResult { YES, NO, CLOSED }

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	private bool connected;

	/// <summary>
	/// This stub only knows connected and disconnected: connect switches at once and dispatches
	/// player_connected inside the call. With the plugin, Google Play sign-in finishes later, so
	/// STATE_CONNECTING never shows up here.
	/// </summary>
	public static GPConnectionState state
	{
		get { return instance.connected ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED; }
	}

	public void connect()
	{
		connected = true;
		Debug.Log("Google Play: signed in");
		dispatch("player_connected");
	}

	public void disconnect()
	{
		connected = false;
		Debug.Log("Google Play: signed out");
		dispatch("player_disconnected");
	}
}

public class GooglePlayResult
{
	public bool isSuccess;
}

public class GPScore
{
	public long score;
}

public class GPLeaderBoard
{
	public GPScore playerScore;
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection) { return playerScore; }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public readonly HashSet<string> achievements = new HashSet<string>();
	private readonly Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();

	public void ShowLeaderBoardById(string leaderboardId)
	{
		GPLeaderBoard board = GetLeaderBoard(leaderboardId);
		Debug.Log("Google Play: leaderboard " + leaderboardId + " shown, best " + (board == null ? "none" : board.playerScore.score.ToString()));
	}

	public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		// Here the result is dispatched inside the call, its success depends only on being signed
		// in, and no scores are loaded. With the plugin, the scores come from Google Play
		// afterwards.
		dispatch("score_request_received", new GooglePlayResult { isSuccess = GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED });
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		GPLeaderBoard board;
		return boards.TryGetValue(leaderboardId, out board) ? board : null;
	}

	/// <summary>The board keeps the player's best score.</summary>
	public void SubmitScoreById(string leaderboardId, long score)
	{
		if (!boards.ContainsKey(leaderboardId)) boards[leaderboardId] = new GPLeaderBoard { playerScore = new GPScore() };
		GPScore best = boards[leaderboardId].playerScore;
		best.score = Math.Max(best.score, score);
		Debug.Log("Google Play: score " + score + " submitted to " + leaderboardId);
	}

	public void UnlockAchievement(string achievementId)
	{
		if (achievements.Add(achievementId)) Debug.Log("Google Play: achievement " + achievementId + " unlocked");
	}
}

/// <summary>A native dialog; it stays open until the player answers (the host passes that in).</summary>
public class AndroidDialog : EventDispatcher
{
	public static AndroidDialog open;
	public event Action<AndroidDialogResult> OnComplete = delegate { };

	public static AndroidDialog Create(string title, string message, string yes = "Yes", string no = "No")
	{
		return Open(new AndroidDialog(), title + ": " + message + " [" + yes + "/" + no + "]");
	}

	protected static T Open<T>(T dialog, string text) where T : AndroidDialog
	{
		Debug.Log("Dialog: " + text);
		open = dialog;
		return dialog;
	}

	public void Answer(AndroidDialogResult result)
	{
		open = null;
		OnComplete(result);
		dispatch("complete", (int)result);
	}
}

public class AndroidMessage : AndroidDialog
{
	public static AndroidMessage Create(string title, string message)
	{
		return Open(new AndroidMessage(), title + ": " + message + " [Ok]");
	}
}

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
	public void StartTracking() { Debug.Log("Analytics: tracking started"); }
	public void EnableAdvertisingIdCollection(bool enabled) { Debug.Log("Analytics: advertising id collection " + enabled); }
	public void SendView(string view) { Debug.Log("Analytics: view " + view); }
}

public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
	public void EnableImmersiveMode() { Debug.Log("Immersive mode on"); }
}
