/*
 * Drives the main menu. The same script sits on several objects and picks its role from the
 * GameObject name in Start, OnDestroy and OnClick. The Leaderboard object fades the scene in
 * except on first launch, the Toggle object syncs sound with the saved option, the Play and
 * Multiplayer objects fade out to the next scene, and the FreeGames object shows a badge count.
 * Every instance first checks the ad flag left by the gameplay scene.
 */
using UnityEngine;
using UnionAssets.FLE;

public class MainMenu : MonoBehaviour 
{
	public UIToggle SoundToggle;
	
	public GameObject Panel;
	public GameObject MoreGamesBadge;
	public GameObject MoreGamesBadgeSprite;
	
	private AppEventHandler appEventHandler;
	private MusicManager musicManager;
	private SceneFade sceneFade;
	
	void Start()
	{
		// The first instance whose Start runs clears the flag, so only that instance schedules the
		// ad, and only when PlaysNumber exceeds 1.
		if(SingletonPlayerPref.Instance.ShowAdRequested)
		{
			SingletonPlayerPref.Instance.ShowAdRequested = false;
		
			if(SingletonPlayerPref.Instance.PlaysNumber > 1)
			{
				Debug.Log("Anuncio Start Main Menu");
				Invoke("ShowAd",0.5f);
				
				
			}
		}
		
		if(gameObject.name == "Leaderboard")
		{
			appEventHandler = GameObject.Find("AppEventHandler").GetComponent<AppEventHandler>();
			AndroidGoogleAnalytics.instance.SendView("Main Menu");
			// The first launch skips the fade-in and clears the flag, so later visits fade in.
			if(appEventHandler.FirstAppLaunch)
			{
				appEventHandler.FirstAppLaunch = false;
			}
			else
			{
				sceneFade = GameObject.Find("SceneFade").GetComponent<SceneFade>();
				sceneFade.FadeIn();
			}
		}
		else if(gameObject.name == "Toggle")
		{
			musicManager = GameObject.Find("MusicManager").GetComponent<MusicManager>();
			// A saved SoundOption above zero means sound on; AudioListener.pause mirrors that for
			// all audio.
			bool option = (SingletonPlayerPref.Instance.SoundOption > 0);
			SoundToggle.value = option;
			EventDelegate.Add(SoundToggle.onChange, new EventDelegate.Callback(OnToggleChanged));
			AudioListener.pause = !option;
			if(!musicManager.IsMusicPlaying())
			{
				musicManager.PlayMusic();
			}
		}
		else if(gameObject.name == "Multiplayer" || gameObject.name == "Play")
		{
			sceneFade = GameObject.Find("SceneFade").GetComponent<SceneFade>();
			// Only the Play object loads the scene when a fade-out finishes, so a fade started by
			// Multiplayer also depends on that listener.
			if(gameObject.name == "Play")
			{
				NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnLoadNextScene), NotificationType.OnFadeOutDone);
			}
		}
		else if(gameObject.name == "FreeGames")
		{
			NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnBadgeUpdate), NotificationType.OnBadgeUpdate);
			if(SingletonPlayerPref.Instance.Badge > 0)
			{
				MoreGamesBadge.SetActive(true);
				MoreGamesBadgeSprite.SetActive(true);
				MoreGamesBadge.GetComponent<UILabel>().text = SingletonPlayerPref.Instance.Badge.ToString();
			}
			else
			{
				MoreGamesBadge.SetActive(false);
				MoreGamesBadgeSprite.SetActive(false);
			}
		}
	}
	
	void OnDestroy()
	{
		if(gameObject.name == "Toggle")
		{
			EventDelegate.Remove(SoundToggle.onChange, new EventDelegate.Callback(OnToggleChanged));
		}
		else if(gameObject.name == "Play")
		{
			NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnLoadNextScene), NotificationType.OnFadeOutDone);
		}
		else if(gameObject.name == "FreeGames")
		{
			NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnBadgeUpdate), NotificationType.OnBadgeUpdate);
		}
	}
	
	private void OnToggleChanged()
	{
		SingletonPlayerPref.Instance.SoundOption = SoundToggle.value ? 1 : 0;
		AudioListener.pause = !SoundToggle.value;
	}
	
	private void OnClick()
	{
		// Branches on the name of the object the current touch is over, not on this object's name.
		string ID = UICamera.currentTouch.current.name;
		
		if(ID == "FreeGames")
		{
			Playhaven.sendContentRequest ("more_games", false, true, null);
			MoreGamesBadge.SetActive(false);
			MoreGamesBadgeSprite.SetActive(false);
			// Opening the more-games page hides the badge and resets its saved count to zero.
			SingletonPlayerPref.Instance.Badge = 0;
		}
		else if(ID == "Leaderboard")
		{
			if(AppEventHandler.IsPlayerGameCenterAuthenticated())
			{
				GooglePlayManager.instance.ShowLeaderBoardById(AppEventHandler.LeaderboardId);
			}
			else
			{
				AndroidDialog dialog = AndroidDialog.Create("Leaderboard", "You are not logged in Google Play to see the leaderboard. Do you want to login now?");
				dialog.addEventListener("complete", new DataEventHandlerFunction(OnDialogClose));
			}
		}
		else if(ID == "Multiplayer")
		{
			SingletonPlayerPref.Instance.Multiplayer = true;
			SingletonPlayerPref.Instance.NextSceneToLoad = "PickPlayer";
			// Both modes set the next scene and disable the panel's buttons before fading; the
			// scene then loads in OnLoadNextScene once OnFadeOutDone is posted.
			AppEventHandler.DisableAllButtons(Panel);
			sceneFade.FadeOut();
		}
		else if(ID == "Play")
		{
			
			SingletonPlayerPref.Instance.Multiplayer = false;
			SingletonPlayerPref.Instance.NextSceneToLoad = "PickPlayer";
			AppEventHandler.DisableAllButtons(Panel);
			sceneFade.FadeOut();
		}
	}
	
	private void OnDialogClose(CEvent e)
	{
		AndroidDialog dialog = e.dispatcher as AndroidDialog;
		dialog.removeEventListener("complete", new DataEventHandlerFunction(OnDialogClose));
		
		// The dialog result arrives as a boxed int in e.data. Choosing yes flags the leaderboard
		// to show and starts sign-in; choosing no does nothing.
		AndroidDialogResult res = (AndroidDialogResult)(int) e.data;
		
		switch(res) 
		{
			case AndroidDialogResult.YES: 
			{
				SingletonPlayerPref.Instance.ShouldShowLeaderboard = true;
				GooglePlayConnection.instance.connect();
				break;
			}

			case AndroidDialogResult.NO: 
			{
				break;      
			}

		}
	}
	
	private void OnLoadNextScene(Notification note)
	{
		Application.LoadLevel(SingletonPlayerPref.Instance.NextSceneToLoad);
	}
	
	/// <summary>
	/// Shows the badge with the current saved count whenever a badge update is posted.
	/// </summary>
	private void OnBadgeUpdate(Notification note)
	{
		MoreGamesBadge.SetActive(true);
		MoreGamesBadgeSprite.SetActive(true);
		MoreGamesBadge.GetComponent<UILabel>().text = SingletonPlayerPref.Instance.Badge.ToString();
	}
	
	private void ShowAd()
	{
		Heyzap.HZVideoAd.show("score-menu");
		Debug.Log("ShowAd()");
	}
}
