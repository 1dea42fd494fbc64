/*
 * Race scene tests start a run through the Session helpers Race, Lose, PlayUntil and Until and
 * send "touch id x y phase" commands. Each test then reads Score, Life, Horse, the Road speed
 * arrays, Obstacles and scene objects. Touches at x 1000 fall on the right half and touches at x
 * 200 on the left half. Road speeds are negative, so a value greater than another means slower
 * travel. Prefs and Log carry across Start, as in the menu tests.
 */
using System.Linq;
using Heyzap;
using UnityEngine;
using Xunit;

public class RaceJobTests : Session
{
	[Fact]
	public void CompletedRewardedVideoContinuesTheRun()
	{
		Race();
		Lose();
		// The rewarded video freezes the game. Closing it resumes play 1.1 s later with a full bar
		// and no game-over buttons.
		HZIncentivizedAd.show("continue-free");
		Assert.Equal(0, Time.timeScale);
		Do("close", "wait 1.1");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Shown("PlayAgain"));
		Assert.Equal(1, Life);
	}

	[Fact]
	public void FailedRewardedVideoLeadsToTheMenuWhichShowsTheAdOnce()
	{
		Prefs.PlaysNumber = 1;
		// During the boot wait, the continue-free placement is made to report no fill, and the
		// variable is cleared in finally.
		System.Environment.SetEnvironmentVariable("HEYZAP_NO_FILL", "continue-free");
		try { Do("wait 0.1"); }
		finally { System.Environment.SetEnvironmentVariable("HEYZAP_NO_FILL", null); }
		Race();
		Lose();
		HZIncentivizedAd.show("continue-free");
		Assert.Contains("Dialog: Horse Racing Simulator: Sorry! there are no videos available at the moment.", Log);
		// Answering yes to the sorry dialog returns to the menu, which shows the score-menu video
		// exactly once and clears ShowAdRequested.
		int adsBefore = Count("video ad score-menu on screen");
		Do("answer yes", "wait 1");
		Assert.Equal("MainMenu", Engine.scene);
		Assert.Equal(adsBefore + 1, Count("video ad score-menu on screen"));
		Assert.False(Prefs.ShowAdRequested);
		// The failure fetched the video again, so the next continue has it.
		Race();
		Lose();
		HZIncentivizedAd.show("continue-free");
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void IntroFadesTheHintsSlidesGoAndRunsTheHorseIn()
	{
		// At 1.5 s the hint is fading, the horse is still running in behind z 0 and scoring hasn't
		// begun. By 2.7 s the hints give way to Go, and by 4.2 s the horse is at z 0 and scoring.
		Do("wait 0.1", "tap Play", "wait 1.5");
		Assert.InRange(Find<UILabel>("TapToAccelerate").alpha, 0.5f, 1f);
		Assert.InRange(Horse.position.z, -19f, -1f);
		Assert.Equal(0, Score);
		Do("wait 1.2");
		Assert.False(Shown("TapToAccelerate") || Shown("TapToFire"));
		Assert.True(Shown("Go"));
		Do("wait 1.5");
		Assert.False(Shown("Go"));
		Assert.Equal(0, Horse.position.z);
		Assert.True(Score > 0);
	}

	[Fact]
	public void ScoreCountsDoubleWhileSprintingAndUnlocksAchievementsOnce()
	{
		Prefs.PlayerConnected = 1;
		Race();
		int start = Score;
		Do("wait 1");
		int coasting = Score - start;
		// Holding the left half sprints, and one second of sprinting should score about double one
		// second of coasting. For example, 10 coasting points allow 18 to 22.
		Do("touch 0 200 360 began", "wait 1");
		int sprinting = Score - start - coasting;
		Assert.InRange(sprinting, 2 * coasting - 2, 2 * coasting + 2);
		Do("touch 0 200 360 ended");
		// Passing 310 unlocks achievement_slow exactly once and records one achievement in Prefs.
		PlayUntil(310);
		Assert.Contains("achievement_slow", GooglePlayManager.instance.achievements);
		Assert.Equal(1, Count("achievement_slow unlocked"));
		Assert.Equal(1, Prefs.PlayerAchievements);
	}

	[Fact]
	public void EveryThreeHundredPointsSpeedsTheRoadUp()
	{
		Race();
		// At 300 points the SpeedUp banner and sound appear and the touch speed becomes -18. The
		// banner hides within a second.
		PlayUntil(300);
		Do("wait 0.1");
		Assert.True(Shown("SpeedUp"));
		Assert.Contains("Sound: SpeedUpAudio", Log);
		Assert.Equal(-18f, Road.TouchScreenSpeed[0]);
		Do("wait 1");
		Assert.False(Shown("SpeedUp"));
	}

	[Fact]
	public void RightHalfJumpsLeftHalfSprints()
	{
		Race();
		// A right-half touch lifts the horse, which lands within 0.6 s of release. A second finger
		// on the left half sprints: it widens the camera to at least 80 and drives the buildings
		// at the touch speed.
		Do("touch 0 1000 360 began", "wait 0.3");
		Assert.True(Horse.position.y > 0);
		Do("touch 0 1000 360 ended", "wait 0.6");
		Assert.Equal(0, Horse.position.y);
		Do("touch 1 200 360 began", "wait 1");
		Assert.Contains("Sound: GameLogic", Log);
		Assert.True(Find<Camera>("Camera").fieldOfView >= 80);
		Assert.Equal(Road.TouchScreenSpeed[0], Road.BuildingsActualSpeed[0]);
		Do("touch 1 200 360 ended", "wait 1");
		Assert.True(Find<Camera>("Camera").fieldOfView < 80);
		Assert.True(Road.BuildingsActualSpeed[0] > Road.TouchScreenSpeed[0]);
	}

	[Fact]
	public void ObstaclesComeDownTheRoadAndHitTheHorse()
	{
		Race();
		Assert.True(Until(() => Obstacles.Length > 0, 3));
		// The first hit takes a quarter of the bar, leaving 0.75. Past 760 points, obstacles also
		// appear off the centre line.
		Assert.True(Until(() => Life < 1, 10));
		Assert.Equal(0.75f, Life);
		PlayUntil(760);
		Assert.True(Until(() => Obstacles.Any(p => p.x != 0), 5));
	}

	[Fact]
	public void JumpingClearsAnObstacle()
	{
		Race();
		// The horse jumps once an obstacle is nearer than z 3, so the bar stays full.
		Assert.True(Until(() => Obstacles.Any(p => p.z < 3), 12));
		Do("touch 0 1000 360 began", "touch 0 1000 360 ended", "wait 1");
		Assert.Equal(1, Life);
	}

	[Fact]
	public void HitsDrainTheBarShakeTheCameraAndSlowTheRoad()
	{
		Race();
		Vector3 camera = Find<Camera>("Camera").transform.position;
		// A hit shakes the camera and slows the road to above -12. Below 0.4 the bar turns red.
		Assert.True(Until(() => Life < 1, 15));
		Do("wait 0.1");
		Assert.NotEqual(camera, Find<Camera>("Camera").transform.position);
		Assert.True(Road.BuildingsActualSpeed[0] > -12f);
		Assert.True(Until(() => Life < 0.4f, 30));
		Assert.Equal(Color.red, Find<UISprite>("LifeBar").color);
	}

	[Fact]
	public void LosingShowsGameOverOrReturnsToTheMultiplayerMenu()
	{
		Race();
		// For 2.9 s after Life reaches 0 the road slows down to above -5 with no buttons shown,
		// and by 3.1 s the game-over buttons replace the bar. A multiplayer run instead returns to
		// the menu and counts the play.
		Assert.True(Until(() => Life == 0));
		Do("wait 2.9");
		Assert.False(Shown("PlayAgain"));
		Assert.True(Road.BuildingsActualSpeed[0] > -5f);
		Do("wait 0.2");
		Assert.True(Shown("GameOver") && Shown("ReturnToMenu"));
		Assert.False(Shown("LifeBar"));
		Start();
		Race("Multiplayer");
		Assert.True(Until(() => Life == 0));
		Do("wait 3.1");
		Assert.Equal("MainMenu", Engine.scene);
		Assert.Equal(1, Prefs.PlaysNumber);
	}

	[Fact]
	public void PlayAgainRestoresTheRunAndKeepsTheScore()
	{
		Race();
		Lose();
		int score = Score;
		// Half a second after the tap, Life is partway (0.4 to 0.6). The later check expects
		// exactly 0.75, so the bar must be full again before the next hit.
		Do("tap PlayAgain", "wait 0.5");
		Assert.False(Shown("GameOver") || Shown("PlayAgain") || Shown("ReturnToMenu"));
		Assert.InRange(Life, 0.4f, 0.6f);
		Assert.Equal(score, Score);
		Do("wait 1");
		Assert.True(Score > score);
		Assert.True(Until(() => Life < 1, 20));
		Assert.Equal(0.75f, Life);
	}

	[Fact]
	public void ReturnToMenuCountsThePlay()
	{
		Prefs.PlaysNumber = 1;
		Race();
		Lose();
		int score = Score, ads = Count("video ad score-menu on screen");
		// With PlaysNumber at 1, leaving shows a fade and one score-menu video. The menu then
		// loads within 0.3 s, counts the play (1 to 2) and keeps the run's score as the high
		// score.
		Do("tap ReturnToMenu", "wait 0.1");
		Assert.True(Find<UITexture>("FadeObject(Clone)").alpha > 0);
		Assert.Equal(ads + 1, Count("video ad score-menu on screen"));
		Do("wait 0.2");
		Assert.Equal("MainMenu", Engine.scene);
		Assert.Equal(2, Prefs.PlaysNumber);
		Assert.Equal(score, Prefs.HighScore);
	}

	[Fact]
	public void BuildingsLinePairsOnBothSidesAndAreRecycledAhead()
	{
		// Collects active BuildingMovement components from every scene object.
		BuildingMovement[] Buildings() { return Engine.objects.Select(o => o.GetComponent<BuildingMovement>()).Where(b => b != null && b.isActiveAndEnabled).ToArray(); }
		Race();
		BuildingMovement[] buildings = Buildings();
		// Eight buildings are lined up in pairs, four on the right, all moving at the actual road
		// speed.
		Assert.Equal(8, buildings.Length);
		Assert.Equal(4, buildings.Count(b => b.IsRight));
		Assert.All(buildings, b => Assert.Equal(Road.BuildingsActualSpeed[0], b.TerrainSpeed));
		float farthest = buildings.Max(b => b.transform.position.z);
		Do("wait 4");
		buildings = Buildings();
		Assert.Equal(8, buildings.Length);
		Assert.All(buildings, b => Assert.True(b.transform.position.z > -42));
		// The bound allows 4 s of travel at 12 units per second plus 40. For example, with a
		// farthest start of 60 it is 52, which only a building placed ahead again can exceed.
		Assert.True(buildings.Max(b => b.transform.position.z) > farthest - 12 * 4 + 40);
	}
}
