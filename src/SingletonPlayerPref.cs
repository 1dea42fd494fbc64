using UnityEngine;

/// <summary>
/// The player's progress and settings. The stored values live in PlayerPrefs and survive a restart
/// once Save has run; the session values live only as long as the app.
/// </summary>
public class SingletonPlayerPref
{
	private static SingletonPlayerPref instance;
	private int actualScore;
	
	public static SingletonPlayerPref Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new SingletonPlayerPref();
			}
			return instance;
		}
	}
	
	public int PlaysNumber { get { return PlayerPrefs.GetInt("PlaysNumber"); } set { PlayerPrefs.SetInt("PlaysNumber", value); } }
	public int PlayerConnected { get { return PlayerPrefs.GetInt("PlayerConnected"); } set { PlayerPrefs.SetInt("PlayerConnected", value); } }
	public int SecondCarPurchased { get { return PlayerPrefs.GetInt("SecondCarPurchased"); } set { PlayerPrefs.SetInt("SecondCarPurchased", value); } }
	public int ThirdCarPurchased { get { return PlayerPrefs.GetInt("ThirdCarPurchased"); } set { PlayerPrefs.SetInt("ThirdCarPurchased", value); } }
	public int FourthCarPurchased { get { return PlayerPrefs.GetInt("FourthCarPurchased"); } set { PlayerPrefs.SetInt("FourthCarPurchased", value); } }
	public int UnlockAllPurchased { get { return PlayerPrefs.GetInt("UnlockAllPurchased"); } set { PlayerPrefs.SetInt("UnlockAllPurchased", value); } }
	public int Badge { get { return PlayerPrefs.GetInt("Badge"); } set { PlayerPrefs.SetInt("Badge", value); } }
	/// <summary>
	/// 1 means sound on, also before anything is stored.
	/// </summary>
	public int SoundOption { get { return PlayerPrefs.GetInt("SoundOption", 1); } set { PlayerPrefs.SetInt("SoundOption", value); } }
	public int HighScore { get { return PlayerPrefs.GetInt("HighScore"); } set { PlayerPrefs.SetInt("HighScore", value); } }
	public int PlayerCar { get { return PlayerPrefs.GetInt("PlayerCar"); } set { PlayerPrefs.SetInt("PlayerCar", value); } }
	public int PlayerAchievements { get { return PlayerPrefs.GetInt("PlayerAchievements"); } set { PlayerPrefs.SetInt("PlayerAchievements", value); } }
	
	public bool ShouldShowLeaderboard { get; set; }
	public bool VideoRewardShown { get; set; }
	public bool ShowAdRequested { get; set; }
	public bool Multiplayer { get; set; }
	public string NextSceneToLoad { get; set; }
	public bool ShouldFadeIn { get; set; }
	
	/// <summary>
	/// The score of the run that just ended. Setting it ends a play: it counts the play and raises
	/// HighScore when the run beat it.
	/// </summary>
	public int ActualScore
	{
		get
		{
			return actualScore;
		}
		set
		{
			actualScore = value;
			PlaysNumber++;
			if(value > HighScore)
			{
				HighScore = value;
			}
		}
	}
	
	public void Save()
	{
		PlayerPrefs.Save();
	}
}
