/*
 * Scripted sessions of the main menu are driven through Do commands (wait, tap, back, answer,
 * pause, resume, quit, close), and each test then checks the shared Log text, the saved Prefs,
 * Engine.scene and Unity globals such as AudioListener.pause and Time.timeScale. Start relaunches
 * the game while Prefs carry over, so a value seen after Start shows it was saved. Environment
 * variables set around the boot wait choose what the ad and content services report, and they are
 * reset in finally blocks so later tests don't inherit them.
 */
using Heyzap;
using UnityEngine;
using Xunit;

public class MenuJobTests : Session
{
	[Fact]
	public void BootSetsUpTheServicesAndOpensTheMenu()
	{
		// Sound is set off before boot, which is why audio is expected to be paused once the menu
		// opens.
		Prefs.SoundOption = 0;
		Do("wait 0.1");
		foreach (string line in new[] { "Immersive mode on", "Analytics: tracking started", "Heyzap: started", "Playhaven: initialised", "Playhaven: app open" })
			Assert.Contains(line, Log);
		Assert.Equal("MainMenu", Engine.scene);
		Assert.True(Shown("AppEventHandler"));
		Assert.True(AudioListener.pause);
		// Connecting after boot stores the sign-in, so the next boot can reconnect on its own.
		GooglePlayConnection.instance.connect();
		Assert.Equal(1, Prefs.PlayerConnected);
	}

	[Fact]
	public void LaunchAdWaitsForAnEarlierPlay()
	{
		Do("wait 1");
		Assert.DoesNotContain("ad score-menu on screen", Log);
		// On the first launch no score-menu video appears. After saving PlaysNumber = 1 and
		// relaunching, the two waits bracket the ad's delay as more than 0.4 s and at most 0.6 s.
		Prefs.PlaysNumber = 1;
		Prefs.Save();
		Start();
		Do("wait 0.4");
		Assert.DoesNotContain("ad score-menu on screen", Log);
		Do("wait 0.2");
		Assert.Contains("Heyzap: video ad score-menu on screen", Log);
	}

	[Fact]
	public void BackKeyAsksBeforeQuittingAndSaves()
	{
		// Tap Toggle turns sound off (SoundOption 0), and answering no in the back dialog must
		// leave the game running.
		Do("wait 0.1", "tap Toggle", "back", "answer no");
		Assert.False(Engine.quit);
		Do("back", "answer yes");
		Assert.True(Engine.quit);
		// SoundOption still being 0 after the relaunch shows the quit path saved Prefs.
		Start();
		Assert.Equal(0, Prefs.SoundOption);
	}

	[Fact]
	public void PauseAndQuitSaveResumeReappliesSound()
	{
		Do("wait 0.1", "tap Toggle", "pause");
		Start();
		Assert.Equal(0, Prefs.SoundOption);
		Do("wait 0.1", "tap Toggle");
		// Pause is forced on so that resume is seen to reapply the sound option, which is on again
		// after the second toggle.
		AudioListener.pause = true;
		Do("resume");
		Assert.False(AudioListener.pause);
		// The three app-open lines come from the first launch, the relaunch and the resume.
		Assert.Equal(3, Count("Playhaven: app open"));
		Do("quit");
		Start();
		Assert.Equal(1, Prefs.SoundOption);
	}

	[Fact]
	public void RememberedSignInReconnectsAndUnlocksReachedAchievements()
	{
		Prefs.PlayerConnected = 1;
		// With a remembered sign-in and a high score of 1200, boot reconnects and unlocks all
		// three achievements. Sorting makes the comparison independent of unlock order.
		Prefs.HighScore = 1200;
		Do("wait 0.1");
		Assert.Contains("Google Play: signed in", Log);
		Assert.Equal(new[] { "achievement_fast", "achievement_regular", "achievement_slow" }, new System.Collections.Generic.SortedSet<string>(GooglePlayManager.instance.achievements));
		GooglePlayConnection.instance.disconnect();
		Assert.Equal(0, Prefs.PlayerConnected);
	}

	[Fact]
	public void ScoreSyncKeepsTheHigherOfBoardAndLocal()
	{
		int loaded = 0;
		// Counts OnScoreLoaded notifications, so the test can tell which sync raised one.
		NotificationCenter.defaultCenter.addListener(note => loaded++, NotificationType.OnScoreLoaded);
		// The board holds 5000 while the local high score is lower, so the boot sync copies 5000
		// down. Later, a local 7000 is pushed up on connect, and that sync raises no second
		// notification.
		GooglePlayManager.instance.SubmitScoreById(AppEventHandler.LeaderboardId, 5000);
		Prefs.PlayerConnected = 1;
		Do("wait 0.1");
		Assert.Equal(5000, Prefs.HighScore);
		Assert.Equal(1, loaded);
		Prefs.HighScore = 7000;
		GooglePlayConnection.instance.connect();
		Assert.Equal(7000, GooglePlayManager.instance.GetLeaderBoard(AppEventHandler.LeaderboardId).playerScore.score);
		Assert.Equal(1, loaded);
	}

	[Fact]
	public void BadgeCountIsShownAndClearedByFreeGames()
	{
		// This makes the more_games placement report a badge count of 3 during boot.
		System.Environment.SetEnvironmentVariable("PLAYHAVEN_BADGE_more_games", "3");
		try { Do("wait 0.1"); }
		finally { System.Environment.SetEnvironmentVariable("PLAYHAVEN_BADGE_more_games", null); }
		Assert.Equal(3, Prefs.Badge);
		Assert.Equal("3", Find<UILabel>("MoreGamesBadge").text);
		Do("tap FreeGames");
		Assert.Contains("Playhaven: content request more_games", Log);
		// Tapping FreeGames hides both badge objects and zeroes the stored count.
		Assert.False(Shown("MoreGamesBadge") || Shown("MoreGamesBadgeSprite"));
		Assert.Equal(0, Prefs.Badge);
	}

	[Fact]
	public void FailedOrEmptyPlacementsFallBackToAnInterstitial()
	{
		Do("wait 0.1", "tap FreeGames");
		Assert.Equal(1, Count("Heyzap: interstitial ad main-menu on screen"));
		Do("close");
		// A failed request for another placement falls back to the same main-menu interstitial,
		// raising the count from 1 to 2.
		PlayhavenManager.contentRequestFailedEvent("cross", "offline");
		Assert.Equal(2, Count("Heyzap: interstitial ad main-menu on screen"));
	}

	[Fact]
	public void AdOnScreenFreezesTheGameAndPausesAudioOnlyWithSoundOn()
	{
		// While an ad is on screen, time is frozen and audio is paused, and closing the ad
		// restores both.
		Do("wait 0.1", "tap FreeGames");
		Assert.Equal(0, Time.timeScale);
		Assert.True(AudioListener.pause);
		Do("close");
		Assert.Equal(1, Time.timeScale);
		Assert.False(AudioListener.pause);
		// With sound toggled off, closing the ad must leave audio paused.
		Do("tap Toggle", "tap FreeGames", "close");
		Assert.True(AudioListener.pause);
	}

	[Fact]
	public void SoundToggleStoresTheOptionAndMusicPlays()
	{
		Do("wait 0.1");
		Assert.True(Find<MusicManager>("MusicManager").IsMusicPlaying());
		Do("tap Toggle");
		Assert.Equal(0, Prefs.SoundOption);
		Assert.True(AudioListener.pause);
		// The toggle's own value mirrors SoundOption 0.
		Assert.False(Find<UIToggle>("Toggle").value);
		Do("tap Toggle");
		Assert.Equal(1, Prefs.SoundOption);
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void LeaderboardShowsTheBoardOrAsksToSignIn()
	{
		// Declining the sign-in prompt leaves the player signed out. Accepting it signs in and
		// shows the board, and the third tap shows the board again without asking, hence two shown
		// lines.
		Do("wait 0.1", "tap Leaderboard", "answer no");
		Assert.DoesNotContain("signed in", Log);
		Do("tap Leaderboard", "answer yes");
		Assert.Contains("Google Play: signed in", Log);
		Do("tap Leaderboard");
		Assert.Equal(2, Count("Google Play: leaderboard " + AppEventHandler.LeaderboardId + " shown"));
	}

	[Fact]
	public void PlayStoresTheModeDisablesTheMenuAndFadesIntoTheRace()
	{
		// Tapping Multiplayer stores the mode and already disables the menu, so the tap on Play
		// finds nothing. At 0.25 s the fade is midway, and by 0.75 s the Race scene is loaded.
		Do("wait 0.1", "tap Multiplayer", "tap Play", "wait 0.25");
		Assert.True(Prefs.Multiplayer);
		Assert.Contains("nothing to tap at Play", Log);
		Assert.InRange(Find<UITexture>("SceneFade").alpha, 0.3f, 0.7f);
		Do("wait 0.5");
		Assert.Equal("Race", Engine.scene);
	}

	[Fact]
	public void LaterMenuVisitsFadeIn()
	{
		Do("wait 0.1");
		// The first visit has no fade. On returning from a race, the fade starts mostly opaque at
		// 0.1 s, is clear by 0.6 s, and each visit logs one analytics view.
		Assert.Equal(0, Find<UITexture>("SceneFade").alpha);
		Race("Multiplayer");
		Assert.True(Until(() => Engine.scene == "MainMenu"));
		Do("wait 0.1");
		Assert.InRange(Find<UITexture>("SceneFade").alpha, 0.5f, 0.95f);
		Do("wait 0.5");
		Assert.Equal(0, Find<UITexture>("SceneFade").alpha);
		Assert.Equal(2, Count("Analytics: view Main Menu"));
	}
}
