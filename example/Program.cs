// The example host: it does the engine's part for the game's scripts. It builds the scenes in code
// (art stays blank), runs the frame loop at 60 frames a second and passes the player's actions in
// from standard input, one a line.
using System;
using System.Globalization;
using UnityEngine;

public static class Host
{
	static void Main()
	{
		// The invariant culture makes float.Parse read "0.5" and makes the {0:0.00} formats print
		// with a dot on every machine. Under a culture with a decimal comma, "wait 0.5" would not
		// parse as meant.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Boot();
		string line;
		// The loop ends at the end of input or when Do reports that the app has quit, and either
		// way Engine.Quit runs afterwards.
		while ((line = Console.ReadLine()) != null && Do(line)) { }
		Engine.Quit();
	}

	/// <summary>Starts the app: the boot scene with AppEventHandler and the music under it.</summary>
	public static void Boot()
	{
		Engine.Reset();
		Application.platform = RuntimePlatform.Android;
		Screen.width = 1280;
		Screen.height = 720;
		Engine.scenes["MainMenu"] = BuildMainMenu;
		// The car-picking scene's script is not part of this code: the race opens with the stored car.
		Engine.scenes["PickPlayer"] = () => Application.LoadLevel("Race");
		Engine.scenes["Race"] = BuildRace;
		// MusicManager finds its AudioSource with GetComponent, so both sit on the one
		// MusicManager object, which is a child of the boot object.
		GameObject boot = new GameObject("AppEventHandler");
		boot.AddComponent<AppEventHandler>();
		GameObject music = new GameObject("MusicManager", boot);
		music.AddComponent<AudioSource>().loop = true;
		music.AddComponent<MusicManager>();
	}

	/// <summary>Runs one command; false once the app has quit.</summary>
	public static bool Do(string line)
	{
		// RemoveEmptyEntries keeps repeated spaces from making empty words. A blank line gives no
		// words and maps to "", which is ignored.
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (word.Length == 0 ? "" : word[0])
		{
			case "": break;
			case "wait":
				// "wait 0.5" runs 0.5 * 60 = 30 frames of 1/60 s each. The loop stops early if the
				// app quits during the wait.
				for (int i = (int)Math.Round(float.Parse(word[1]) * 60); i > 0 && !Engine.quit; i--) Engine.Frame(1f / 60);
				break;
			case "tap": Tap(word[1]); break;
			case "touch":
				// The touch arguments are finger id, x, y and phase. Any phase word other than
				// "began" counts as Ended, and one frame is run so the scripts see the touch.
				Input.touches.Add(new Touch { fingerId = int.Parse(word[1]), position = new Vector3(float.Parse(word[2]), float.Parse(word[3]), 0), phase = word[4] == "began" ? TouchPhase.Began : TouchPhase.Ended });
				Engine.Frame(1f / 60);
				break;
			case "back":
				// Back is sent as the Escape key coming up, followed by one frame.
				Input.keysUp.Add(KeyCode.Escape);
				Engine.Frame(1f / 60);
				break;
			case "answer":
				// Only "yes" gives YES and any other word gives NO, so this host never answers
				// CLOSED.
				if (AndroidDialog.open == null) Console.WriteLine("no dialog is open");
				else AndroidDialog.open.Answer(word[1] == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO);
				break;
			case "close": Heyzap.HZAd.Close(); break;
			case "pause": Engine.Pause(true); break;
			case "resume": Engine.Pause(false); break;
			case "quit": Engine.Quit(); break;
			case "show": Show(); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
		// False here ends the read loop in Main.
		return !Engine.quit;
	}

	/// <summary>A tap reaches an on-screen object through its enabled collider, as NGUI's would.</summary>
	static void Tap(string name)
	{
		// A tap needs an object of that name with an enabled BoxCollider, and a disabled collider
		// makes it untappable.
		GameObject target = GameObject.Find(name);
		BoxCollider collider = target == null ? null : target.GetComponent<BoxCollider>();
		if (collider == null || !collider.enabled)
		{
			Console.WriteLine("nothing to tap at " + name);
			return;
		}
		// currentTouch.current is set before OnClick is sent because handlers such as
		// GameOverButtons read the tapped object's name from it.
		UICamera.currentTouch.current = target;
		target.SendMessage("OnClick");
	}

	static void Show()
	{
		Console.WriteLine("scene " + Engine.scene);
		foreach (GameObject o in Engine.objects.ToArray())
		{
			if (!o.activeInHierarchy) continue;
			foreach (Component c in o.GetComponents<Component>())
			{
				// The fade line prints the alpha of the UITexture on the SceneFade's object, which
				// is the value SceneFade drives.
				if (c is UILabel label) Console.WriteLine("label {0}: \"{1}\" alpha {2:0.00}", o.name, label.text, label.alpha);
				else if (c is UISprite sprite) Console.WriteLine("sprite {0}: fill {1:0.00} colour {2}", o.name, sprite.fillAmount, sprite.color);
				else if (c is UIToggle toggle) Console.WriteLine("toggle {0}: {1}", o.name, toggle.value ? "on" : "off");
				else if (c is SceneFade) Console.WriteLine("fade {0:0.00}", o.GetComponent<UITexture>().alpha);
				else if (c is Camera camera) Console.WriteLine("camera field of view {0:0.0}", camera.fieldOfView);
			}
		}
		Console.WriteLine("time scale {0}, audio {1}", Time.timeScale, AudioListener.pause ? "paused" : "on");
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component, new()
	{
		// The new object goes under parent, or at the root when parent is null, and the method
		// returns the added component.
		return new GameObject(name, parent).AddComponent<T>();
	}

	static T Button<T>(string name, GameObject parent) where T : Component, new()
	{
		T button = Add<T>(name, parent);
		// The BoxCollider is what Tap requires before it sends OnClick.
		button.gameObject.AddComponent<BoxCollider>();
		return button;
	}

	static SceneFade Fade(GameObject o)
	{
		// The texture is added first because SceneFade looks it up in Awake. Its alpha starts at
		// 0, so the screen begins clear.
		o.AddComponent<UITexture>().alpha = 0f;
		return o.AddComponent<SceneFade>();
	}

	static void BuildMainMenu()
	{
		Fade(new GameObject("SceneFade"));
		GameObject panel = new GameObject("Panel");
		// Each button is its own MainMenu on an object whose name is what a tap sends, and only
		// the buttons that need extra references get them.
		Button<MainMenu>("Leaderboard", panel);
		MainMenu toggle = Button<MainMenu>("Toggle", panel);
		toggle.SoundToggle = toggle.gameObject.AddComponent<UIToggle>();
		Button<MainMenu>("Multiplayer", panel).Panel = panel;
		Button<MainMenu>("Play", panel).Panel = panel;
		MainMenu freeGames = Button<MainMenu>("FreeGames", panel);
		freeGames.MoreGamesBadge = Add<UILabel>("MoreGamesBadge", freeGames.gameObject).gameObject;
		freeGames.MoreGamesBadgeSprite = Add<UISprite>("MoreGamesBadgeSprite", freeGames.gameObject).gameObject;
	}

	static T Tween<T>(Component target, bool enabled, EventDelegate.Callback onFinished) where T : UITweener, new()
	{
		T tween = target.gameObject.AddComponent<T>();
		// The callback is attached whether or not the tween starts enabled.
		tween.enabled = enabled;
		if (onFinished != null) EventDelegate.Add(tween.onFinished, onFinished);
		return tween;
	}

	static UILabel Label(string name, GameObject parent, string text)
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	static void BuildRace()
	{
		GameObject logic = new GameObject("GameLogic");
		// The logic object stays inactive while its components' fields are wired and is turned on
		// only at the end. Without this, its scripts could start with references that are still
		// unset.
		logic.SetActive(false);
		LevelController level = logic.AddComponent<LevelController>();
		BuildingPool buildings = logic.AddComponent<BuildingPool>();
		ObstaclePool obstacles = logic.AddComponent<ObstaclePool>();
		logic.AddComponent<AudioSource>();

		level.GameCamera = Add<Camera>("Camera");
		// The camera starts at the narrowest field of view that LevelController uses for
		// acceleration.
		level.GameCamera.fieldOfView = level.CameraMinFovWhenAcceleration;
		level.GameCamera.transform.position = new Vector3(0, 3, -8);
		level.SpeedUpAudio = Add<AudioSource>("SpeedUpAudio");
		level.StartPoint = new GameObject("StartPoint").transform;
		level.StartPoint.position = new Vector3(0, 0, -20);
		level.GamePlayPoint = new GameObject("GamePlayPoint").transform;

		// Every slot of level.Cars is filled, one horse per index, and each horse carries its own
		// PlayerControls.
		for (int i = 0; i < level.Cars.Length; i++)
		{
			level.Cars[i] = new GameObject("Horse" + (i + 1), null, true);
			level.Cars[i].AddComponent<PlayerControls>();
		}
		level.FadeObject = new GameObject("FadeObject", null, true);
		Fade(level.FadeObject);
		for (int i = 0; i < buildings.BuildingsPrefab.Length; i++)
		{
			GameObject building = buildings.BuildingsPrefab[i] = new GameObject("Building" + (i + 1), null, true);
			building.AddComponent<BuildingMovement>();
			// Each building gets a Sidewalk-tagged child 5 units to the left and a Block 12 units
			// to the left, in the building's local space.
			new GameObject("Sidewalk", building) { tag = "Sidewalk" }.transform.localPosition = new Vector3(-5, 0, 0);
			new GameObject("Block", building).transform.localPosition = new Vector3(-12, 0, 0);
		}
		// ObstaclePool clones this object PoolSize times in its Start.
		obstacles.ObstaclePrefab = new GameObject("Obstacle", null, true);

		GameObject ui = level.NGUIPanel = new GameObject("NGUIPanel");
		ui.AddComponent<UIPanel>();
		level.ScoreLabel = Label("Score", ui, "0");
		level.TapToAccelerate = Label("TapToAccelerate", ui, "Touch the left side to sprint");
		level.TapToFire = Label("TapToFire", ui, "Touch the right side to jump");
		foreach (UILabel hint in new[] { level.TapToAccelerate, level.TapToFire })
		{
			hint.alpha = 0f;
			// Each hint gets two alpha tweens, the first one enabled. Only TapToAccelerate's
			// tweens call back into LevelController, and TapToFire's have no callback.
			Tween<TweenAlpha>(hint, true, hint == level.TapToAccelerate ? level.OnTapToAccelerateFirstTweenerFinished : (EventDelegate.Callback)null);
			Tween<TweenAlpha>(hint, false, hint == level.TapToAccelerate ? level.OnTapToAccelerateSecondTweenerFinished : (EventDelegate.Callback)null);
		}
		level.Go = Label("Go", ui, "GO!");
		level.Go.width = 200;
		// Both Go tweens start disabled and last 0.5 s, and each reports its end to its own
		// LevelController method.
		Tween<TweenPosition>(level.Go, false, level.OnGoFirstTweenerFinished).duration = 0.5f;
		Tween<TweenPosition>(level.Go, false, level.OnGoSecondTweenerFinished).duration = 0.5f;
		level.SpeedUp = Label("SpeedUp", ui, "SPEED UP!");
		Tween<TweenScale>(level.SpeedUp, false, level.OnSpeedUpTweenerFinished);
		level.SpeedUp.gameObject.SetActive(false);
		level.LifeBar = Add<UISprite>("LifeBar", new GameObject("LifeBarFrame", ui));
		level.LifeBar.color = new Color(0, 1, 0);
		level.NitroIcon = Add<UISprite>("NitroIcon", ui);
		level.JumpIcon = Add<UISprite>("JumpIcon", ui);
		level.GameOverLabel = Label("GameOver", ui, "GAME OVER");
		level.PlayAgain = Button<UISprite>("PlayAgain", ui);
		level.ReturnToMenu = Button<UISprite>("ReturnToMenu", ui);
		level.PlayAgain.gameObject.AddComponent<GameOverButtons>();
		level.ReturnToMenu.gameObject.AddComponent<GameOverButtons>();
		level.OpacityScreen = Add<UITexture>("OpacityScreen", ui);
		// The game-over label, its buttons and the opacity screen start hidden.
		foreach (Component hidden in new Component[] { level.GameOverLabel, level.PlayAgain, level.ReturnToMenu, level.OpacityScreen })
			hidden.gameObject.SetActive(false);
		logic.SetActive(true);
	}
}
