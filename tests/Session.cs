using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A player's session through the example host, with stored progress of its own and what
/// the game printed.</summary>
public abstract class Session : IDisposable
{
	private readonly TextWriter console = Console.Out;
	private readonly StringWriter output = new StringWriter();
	private readonly string prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

	protected Session()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		Console.SetOut(output);
		Start();
	}

	/// <summary>Starts the app afresh: only what was saved is read back.</summary>
	protected void Start()
	{
		typeof(SingletonPlayerPref).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Host.Boot();
	}

	public void Dispose()
	{
		Engine.Reset();
		Console.SetOut(console);
		File.Delete(prefsFile);
	}

	protected static SingletonPlayerPref Prefs { get { return SingletonPlayerPref.Instance; } }
	protected string Log { get { return output.ToString(); } }
	protected int Count(string line) { return Regex.Matches(Log, Regex.Escape(line)).Count; }

	protected void Do(params string[] lines)
	{
		foreach (string line in lines) Host.Do(line);
	}

	protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
	protected static bool Shown(string name) { return GameObject.Find(name) != null; }
	protected static int Score { get { return int.Parse(Find<UILabel>("Score").text); } }
	protected static float Life { get { return Find<UISprite>("LifeBar").fillAmount; } }
	protected static BuildingPool Road { get { return Find<BuildingPool>("GameLogic"); } }
	protected static Transform Horse { get { return GameObject.Find("Horse1(Clone)").transform; } }
	protected static Vector3[] Obstacles
	{
		get { return Engine.objects.Where(o => o.name == "Obstacle(Clone)" && o.activeInHierarchy).Select(o => o.transform.position).ToArray(); }
	}

	/// <summary>From the menu into the race, past its intro.</summary>
	protected void Race(string button = "Play") { Do("wait 1", "tap " + button, "wait 5"); }

	/// <summary>Frames of 1/60 s until the condition holds; false if it never did.</summary>
	protected bool Until(Func<bool> condition, float seconds = 120)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			if (condition()) return true;
			Engine.Frame(1f / 60);
		}
		return condition();
	}

	/// <summary>Runs into obstacles until the game-over screen.</summary>
	protected void Lose() { Assert.True(Until(() => Shown("PlayAgain"))); }

	/// <summary>Plays on, tapping PlayAgain after each loss, until the score reaches the figure.</summary>
	protected void PlayUntil(int score)
	{
		Assert.True(Until(() =>
		{
			if (Shown("PlayAgain")) Do("tap PlayAgain");
			return Score >= score;
		}, 300));
	}
}
