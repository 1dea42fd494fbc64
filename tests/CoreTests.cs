using System.Collections.Generic;
using Xunit;

public class NotificationCenterTests
{
	private readonly List<string> heard = new List<string>();

	private void Jumps(Notification note) { heard.Add("jumps"); }

	[Fact]
	public void PostReachesOnlyItsTypeAndRemovedListenersNoMore()
	{
		NotificationCenter center = new NotificationCenter();
		center.addListener(new OnNotificationDelegate(Jumps), NotificationType.OnPlayerJumps);
		center.addListener(note => heard.Add("lands"), NotificationType.OnPlayerLands);

		center.postNotification(new Notification(NotificationType.OnPlayerJumps));
		Assert.Equal(new[] { "jumps" }, heard);

		center.removeListener(new OnNotificationDelegate(Jumps), NotificationType.OnPlayerJumps);
		center.postNotification(new Notification(NotificationType.OnPlayerJumps));
		Assert.Equal(new[] { "jumps" }, heard);
	}
}

public class PlayerPrefTests : Session
{
	[Fact]
	public void SavedValuesComeBackAfterARestartAndSessionOnesDoNot()
	{
		Prefs.HighScore = 450;
		Prefs.SoundOption = 0;
		Prefs.Multiplayer = true;
		Prefs.Save();
		Prefs.PlaysNumber = 9;
		Start();
		Assert.Equal(450, Prefs.HighScore);
		Assert.Equal(0, Prefs.SoundOption);
		Assert.Equal(0, Prefs.PlaysNumber);
		Assert.False(Prefs.Multiplayer);
	}

	[Fact]
	public void ActualScoreCountsThePlayAndRaisesOnlyABeatenHighScore()
	{
		Assert.Equal(1, Prefs.SoundOption);
		Prefs.ActualScore = 300;
		Prefs.ActualScore = 200;
		Assert.Equal(2, Prefs.PlaysNumber);
		Assert.Equal(300, Prefs.HighScore);
	}
}
