using Xunit;

public class RuleTests : Session
{
	private int posts;

	private void Count(Notification note) { posts++; }

	private void Listen(NotificationType type) { NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(Count), type); }

	private static void Hit(NotificationType side, int damage) { NotificationCenter.defaultCenter.postNotification(new IntNotification(side, damage)); }

	[Fact]
	public void OnlyOneSprintFingerIsTracked()
	{
		Race();
		Do("touch 1 200 360 began", "touch 2 100 300 began", "touch 2 100 300 ended", "wait 0.2");
		Assert.Equal(1, Count("Sound: GameLogic"));
		Assert.Equal(Road.TouchScreenSpeed[0], Road.BuildingsActualSpeed[0]);
		Do("touch 1 200 360 ended", "wait 0.2");
		Assert.True(Road.BuildingsActualSpeed[0] > Road.TouchScreenSpeed[0]);
	}

	[Fact]
	public void AJumpStartsOnlyFromTheGround()
	{
		Race();
		Listen(NotificationType.OnPlayerJumps);
		Do("touch 0 1000 360 began", "touch 0 1000 360 ended", "wait 0.3", "touch 0 1000 360 began", "touch 0 1000 360 ended", "wait 1");
		Assert.Equal(1, posts);
		Do("touch 0 1000 360 began");
		Assert.Equal(2, posts);
	}

	[Fact]
	public void TheHorseIsDestroyedOncePerLife()
	{
		Race();
		Listen(NotificationType.OnPlayerDestroyed);
		Assert.True(Until(() => Life == 0));
		Hit(NotificationType.OnPlayerHitFromBack, 25);
		Assert.Equal(1, posts);
		Lose();
		Do("tap PlayAgain");
		Hit(NotificationType.OnPlayerHitFromBack, 75);
		Assert.Equal(1, posts);
		Hit(NotificationType.OnPlayerHitFromSide, 25);
		Assert.Equal(2, posts);
	}

	[Fact]
	public void ASideHitSlowsTheRoadOnlyWhenNotSprinting()
	{
		Race();
		Do("touch 1 200 360 began", "wait 0.1");
		Hit(NotificationType.OnPlayerHitFromSide, 10);
		Do("wait 0.1");
		Assert.Equal(Road.TouchScreenSpeed[0], Road.BuildingsActualSpeed[0]);
		Do("touch 1 200 360 ended", "wait 0.1");
		Hit(NotificationType.OnPlayerHitFromSide, 10);
		Assert.Equal(Road.SideHitSpeed[0], Road.BuildingsActualSpeed[0]);
		Assert.Equal(0.8f, Life, 3);
	}

	[Fact]
	public void ObstaclesStopComingAfterGameOver()
	{
		Race();
		Assert.True(Until(() => Life == 0));
		Listen(NotificationType.OnSpawnObstacle);
		Do("wait 6");
		Assert.Equal(0, posts);
	}
}
