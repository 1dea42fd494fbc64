/*
 * Boots the app from its first scene and stays alive across scene loads as the hub for platform
 * services. It sets frame rate, immersive mode and audio, hooks the Google Play connection and
 * score events, and, only on Android or iOS, starts analytics, ads and promotion content, then
 * loads MainMenu. Saved state moves through SingletonPlayerPref, and results reach the rest of the
 * game as NotificationCenter messages for badge, score and rewarded-video outcomes. The promotion
 * handlers are detached in OnDisable and the Google Play listeners in OnDestroy, both only on
 * Android or iOS, and prefs are saved on pause and on quit.
 */
using UnityEngine;
using UnionAssets.FLE;

public class AppEventHandler :  MonoBehaviour {
	public const string LeaderboardId = "YOUR_LEADERBOARD_ID";
	private const string androidAppToken = "YOUR_PLAYHAVEN_APP_TOKEN";
	private const string androidAppSecret = "YOUR_PLAYHAVEN_APP_SECRET";
	private bool firstAppLaunch;
	private bool isiOSorAndroid;
	private Notification badgeMessage;
	private Notification scoreMessage;
	private BoolNotification videoMessage;
	private string notificationTitle = "Horse Racing Simulator";
	private readonly int[] NotificationsTime = new int[] {172800, 432000, 604800, 1296000, 2074000, 2592000, 5184000};
	private readonly string[] NotificationsText = new string[] {
		"This is crazy! What is going on?",
		"What?! Someone just beat your high score!",
		"WOOOW! There is some heavy competition, Can you handle it?!",
		"OMG! How did you do that?! Show me your skills!",
		"How is this possible?! Check out!",
		"Hey! Its time to play!",
		"OMG?! Someone just beat your high score!"
	};
	/// <summary>
	/// Achievement ids paired by index with AchievementPoints: OnPlayerConnected unlocks
	/// Achievements[i] when the saved high score reaches AchievementPoints[i], so both arrays must
	/// keep the same length and order.
	/// </summary>
	public static readonly string[] Achievements = new string[] {
		"achievement_slow",
		"achievement_regular",
		"achievement_fast",
		"achievement_faster",
		"achievement_the_fastest"
	};
	
	public static readonly int[] AchievementPoints = new int[] {
		300,
		600,
		1000,
		1500,
		2000
	} ;
	
	/// <summary>
	/// Order matters here: isiOSorAndroid must be set before the mobile-only block, and
	/// DontDestroyOnLoad must run before MainMenu loads so this object and its handlers survive the
	/// scene change.
	/// </summary>
	void Start () {
		// The video ad is delayed 0.5 s and shown only once PlaysNumber is at least 1.
		if (SingletonPlayerPref.Instance.PlaysNumber >= 1)
		{
			Debug.Log ("Anuncio AppEventHandler");
			Invoke("ShowAd",0.5f);
		}
		FirstAppLaunch = true;
		// Created once and reused; its varBool is overwritten before each post in
		// IncentivizedAdDisplayListener.
		videoMessage = new BoolNotification (NotificationType.OnVideoShown, false);

		Application.targetFrameRate = 60;
		
		SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode ();
		SA_Singleton<GooglePlayConnection>.instance.addEventListener ("player_connected", OnPlayerConnected);
		SA_Singleton<GooglePlayConnection>.instance.addEventListener ("player_disconnected", OnPlayerDisconnected);
		SA_Singleton<GooglePlayManager>.instance.addEventListener ("score_request_received", OnScoreReceived);
		
		// When the connection is already up, the connect handler is run directly so the same sync
		// happens without waiting for the event.
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			OnPlayerConnected();
		}
		
		// Reconnects automatically only if the saved flag says the player was connected, as
		// recorded by OnPlayerConnected and OnPlayerDisconnected.
		if (SingletonPlayerPref.Instance.PlayerConnected > 0) 
		{
			SA_Singleton<GooglePlayConnection>.instance.connect ();	
		}
		
		SingletonPlayerPref.Instance.SecondCarPurchased = 1;
		SingletonPlayerPref.Instance.ThirdCarPurchased = 1;
		SingletonPlayerPref.Instance.FourthCarPurchased = 1;
		SingletonPlayerPref.Instance.UnlockAllPurchased = 1;
		
		// Gates the analytics, ad and promotion setup below and their cleanup in OnDisable and
		// OnDestroy.
		isiOSorAndroid = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		if (isiOSorAndroid) {
			SA_Singleton<AndroidGoogleAnalytics>.instance.StartTracking();
			SA_Singleton<AndroidGoogleAnalytics>.instance.EnableAdvertisingIdCollection(true);
			Heyzap.HeyzapAds.start ("YOUR_HEYZAP_PUBLISHER_ID", 1);
			Heyzap.HZInterstitialAd.setDisplayListener (InterstitialAdDisplayListener);
			Heyzap.HZIncentivizedAd.setDisplayListener (IncentivizedAdDisplayListener);
			// Pre-fetches ads so they are ready to show; the rewarded one is fetched again after
			// each hide or failure.
			Heyzap.HZIncentivizedAd.fetch ("continue-free");
			Heyzap.HZVideoAd.fetch("score-menu");
			
			Playhaven.init (androidAppToken, androidAppSecret, null);
			PlayhavenManager.badgeCountRequestSucceededEvent += badgeCountRequestSucceededEvent;
			PlayhavenManager.badgeCountRequestFailedEvent += badgeCountRequestFailedEvent;
			PlayhavenManager.contentRequestFailedEvent += contentRequestFailedEvent;
			PlayhavenManager.contentDismissedEvent += contentDismissedEvent;
			Playhaven.requestAppOpen ();
			Playhaven.getContentBadgeNumber ("more_games");
		}
		
		
		
		SetAudioConfig ();
		DontDestroyOnLoad (this.gameObject);
		Application.LoadLevel ("MainMenu");
	}
	
	/// <summary>
	/// The promotion events are static, so a handler left attached would keep this object
	/// referenced after it is gone.
	/// </summary>
	void OnDisable() {
		if (isiOSorAndroid) {
			PlayhavenManager.badgeCountRequestSucceededEvent -= badgeCountRequestSucceededEvent;
			PlayhavenManager.badgeCountRequestFailedEvent -= badgeCountRequestFailedEvent;
			PlayhavenManager.contentRequestFailedEvent -= contentRequestFailedEvent;
			PlayhavenManager.contentDismissedEvent -= contentDismissedEvent;
		}
	}
	
	/// <summary>
	/// In Unity, Escape is the Android back button; on mobile it opens a quit confirmation and only
	/// a YES answer quits.
	/// </summary>
	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (isiOSorAndroid) {
				if (Input.GetKeyUp (KeyCode.Escape)) {
					var dialog = AndroidDialog.Create("Quit", "Are you sure you want to quit app?", "Yes", "No");
					dialog.OnComplete += OnQuitDialogComplete;
				}
			}
		}
	}
	
	private void OnQuitDialogComplete(AndroidDialogResult result) {
		if (result == AndroidDialogResult.YES) {
			Application.Quit();
		}
	}
	
	/// <summary>
	/// On pause prefs are saved; on resume an app-open is reported again and the saved sound option
	/// is reapplied, since ad callbacks also change AudioListener.pause.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if(paused) {
			SingletonPlayerPref.Instance.Save ();
			if (isiOSorAndroid) {
			}
		} else {
			if (isiOSorAndroid) {
				Playhaven.requestAppOpen ();
			}
			SetAudioConfig ();
		}
	}
	
	void OnApplicationQuit() {
		SingletonPlayerPref.Instance.Save ();
	}
	
	void OnDestroy() {
		if (isiOSorAndroid) {
			// IsDestroyed is checked first so removing listeners during shutdown does not touch a
			// singleton that is already gone.
			if(!SA_Singleton<GooglePlayConnection>.IsDestroyed) {
				SA_Singleton<GooglePlayConnection>.instance.removeEventListener ("player_connected", OnPlayerConnected);
				SA_Singleton<GooglePlayConnection>.instance.removeEventListener ("player_disconnected", OnPlayerDisconnected);
			}
			
			if(!SA_Singleton<GooglePlayManager>.IsDestroyed) {
				SA_Singleton<GooglePlayManager>.instance.removeEventListener ("score_request_received", OnScoreReceived);
			}
		}
	}
	
	/// <summary>
	/// Reads only the saved connection flag kept by OnPlayerConnected and OnPlayerDisconnected; it
	/// does not query the live connection.
	/// </summary>
	public static bool IsPlayerGameCenterAuthenticated()
	{
		return (SingletonPlayerPref.Instance.PlayerConnected > 0);
	}
	
	public bool FirstAppLaunch
	{
		get
		{
			return firstAppLaunch;
		}
		set
		{
			firstAppLaunch = value;
		}
	}
	
	void ShowPromotion() {
		if (isiOSorAndroid) {
			Playhaven.sendContentRequest ("cross", false, true, null);	
		}
	}
	
	/// <summary>
	/// Disables each BoxCollider on the panel and its active children, since
	/// GetComponentsInChildren skips inactive ones by default; a null panel does nothing.
	/// </summary>
	public static void DisableAllButtons( GameObject panel) {
		if(panel != null)
		{
			BoxCollider[] colliders = panel.GetComponentsInChildren<BoxCollider>();
			for(int i = 0; i < colliders.Length; i++)
				colliders[i].enabled = false;
		}
	}
	
	
	/// <summary>
	/// When promotion content for "cross" or "more_games" fails to load, an interstitial is shown
	/// in its place; other placements are ignored.
	/// </summary>
	void contentRequestFailedEvent( string placement, string error )
	{
		if (placement == "cross") {
			Heyzap.HZInterstitialAd.show ("main-menu");
		} else if (placement == "more_games") {
			Heyzap.HZInterstitialAd.show ("main-menu");
		}
	}
	
	/// <summary>
	/// Any dismissal of type NoContentTriggeredDismiss shows an interstitial as a fallback,
	/// whatever the placement; other dismiss types do nothing.
	/// </summary>
	void contentDismissedEvent( string placement, string dismissType )
	{
		if (placement == "cross" && dismissType == "NoContentTriggeredDismiss") {
			Heyzap.HZInterstitialAd.show ("main-menu");
		} else if (dismissType == "NoContentTriggeredDismiss") {
			Heyzap.HZInterstitialAd.show ("main-menu");
		}
	}
	
	/// <summary>
	/// The count is stored before posting so OnBadgeUpdate listeners read the new value; the
	/// message object is created once and reused.
	/// </summary>
	void badgeCountRequestSucceededEvent( int badgeCount )
	{
		if (badgeMessage == null) {
			badgeMessage = new Notification(NotificationType.OnBadgeUpdate);
		}
		SingletonPlayerPref.Instance.Badge = badgeCount;
		NotificationCenter.defaultCenter.postNotification (badgeMessage);
	}
	
	void badgeCountRequestFailedEvent( string error )
	{
	}
	
	void SetAudioConfig() {
		// A SoundOption of 0 or less pauses all audio; any positive value unpauses it.
		bool active = SingletonPlayerPref.Instance.SoundOption > 0;
		AudioListener.pause = !active;
	}
	
	/// <summary>
	/// Records the connection, opens the leaderboard once if a screen asked for it, requests the
	/// player-centred score (handled in OnScoreReceived), then unlocks each achievement whose
	/// threshold the saved high score meets, e.g. a high score of 1200 unlocks the first three
	/// (300, 600, 1000).
	/// </summary>
	void OnPlayerConnected() {
		SingletonPlayerPref.Instance.PlayerConnected = 1;
		
		if (SingletonPlayerPref.Instance.ShouldShowLeaderboard) {
			SingletonPlayerPref.Instance.ShouldShowLeaderboard = false;
			SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById(LeaderboardId);
		}
		
		SA_Singleton<GooglePlayManager>.instance.LoadPlayerCenteredScores(LeaderboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
		
		for (int i = 0; i < AchievementPoints.Length; i++) {
			if (SingletonPlayerPref.Instance.HighScore >= AchievementPoints[i]) {
				SA_Singleton<GooglePlayManager>.instance.UnlockAchievement(Achievements[i]);
			}
		}
	}
	
	/// <summary>
	/// Reconciles local and leaderboard scores in both directions: a higher remote score replaces
	/// the saved one and posts OnScoreLoaded, a higher local score is submitted, equal scores do
	/// nothing. E.g. remote 1500 and local 1200 stores 1500; remote 800 and local 1200 submits
	/// 1200.
	/// </summary>
	void OnScoreReceived(CEvent e) {
		GooglePlayResult result = e.data as GooglePlayResult;
		if (result.isSuccess) {
			GPLeaderBoard lb = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(LeaderboardId);
			if (lb != null) {
				GPScore score = lb.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
				if (score != null) {
					if ((int)score.score > SingletonPlayerPref.Instance.HighScore) {
						SingletonPlayerPref.Instance.HighScore = (int)score.score;
						
						if (scoreMessage == null) {
							scoreMessage = new Notification(NotificationType.OnScoreLoaded);
						}
						NotificationCenter.defaultCenter.postNotification (scoreMessage);
					}
					
					if (SingletonPlayerPref.Instance.HighScore > 0 && SingletonPlayerPref.Instance.HighScore > (int)score.score) {
						SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(LeaderboardId, SingletonPlayerPref.Instance.HighScore);
					}
				}
			}
		}
	}
	
	void OnPlayerDisconnected() {
		SingletonPlayerPref.Instance.PlayerConnected = 0;
	}
	
	void didTournamentEnd() {
		Heyzap.HZInterstitialAd.show ("score-menu");
	}
	
	/// <summary>
	/// Freezes game time while an interstitial is shown and restores it on hide; audio is paused
	/// around the ad's own sound only when sound is enabled, so a muted player stays muted.
	/// </summary>
	void InterstitialAdDisplayListener(string state, string tag) {
		if (state.Equals ("show")) {
			Time.timeScale = 0;
		} else if (state.Equals ("hide")) {
			Time.timeScale = 1;
		} else if (state.Equals ("audio_starting")) {
			if (SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = true;	
			}
		} else if (state.Equals ("audio_finished")) {
			if (SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = false;
			}
		}
	}
	
	/// <summary>
	/// Works like the interstitial listener, and also tracks visibility in VideoRewardShown, posts
	/// OnVideoShown true on a completed view and false when "continue-free" fails, refetching after
	/// hide or failure so the next ad is ready.
	/// </summary>
	void IncentivizedAdDisplayListener(string state, string tag ) {
		if (state.Equals ("show")) {
			Time.timeScale = 0;
			SingletonPlayerPref.Instance.VideoRewardShown = true;
		} else if (state.Equals ("hide")) {
			Time.timeScale = 1;
			SingletonPlayerPref.Instance.VideoRewardShown = false;
			Heyzap.HZIncentivizedAd.fetch ("continue-free");
		} else if (state.Equals ("failed") && tag.Equals ("continue-free")) {
			videoMessage.varBool = false;
			NotificationCenter.defaultCenter.postNotification (videoMessage);
			Heyzap.HZIncentivizedAd.fetch ("continue-free");
		} else if (state.Equals ("audio_starting")) {
			if (SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = true;	
			}
		} else if (state.Equals ("audio_finished")) {
			if (SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = false;
			}
		} else if (state.Equals ("incentivized_result_complete")) {
			videoMessage.varBool = true;
			NotificationCenter.defaultCenter.postNotification (videoMessage);
		}
	}
	
	/// <summary>
	/// Called by name through Invoke in Start, so renaming it breaks that delayed call.
	/// </summary>
	void ShowAd() {
		Heyzap.HZVideoAd.show("score-menu");
		Debug.Log("ShowAd()");
	}
}
