/*
 * Runs one race scene as a small state machine in Update. It waits in OnIntro until an intro-done
 * notification arrives. During play it spawns obstacles, counts score, reads touches and drives
 * camera effects. After the player is destroyed it counts down, then either shows the game-over
 * screen or returns to the menu. Nearly all links with the player car and the obstacle logic go
 * through NotificationCenter: Start registers the handlers, OnDestroy removes them, and a few
 * reused notification objects are changed and re-posted. SingletonPlayerPref carries mode, car,
 * score and ad flags between scenes.
 */
using UnityEngine;
using UnionAssets.FLE;

public class LevelController : MonoBehaviour 
{
	/// <summary>
	/// Only OnPlayAgain, OnGamePlay and OnGameOver do work in Update; OnIntro and
	/// OnWaitingUserResponse idle until a notification handler moves the state on.
	/// </summary>
	public enum GameState
	{
		OnIntro,
		OnGamePlay,
		OnGameOver,
		OnWaitingUserResponse,
		OnPlayAgain
	}
	
	/// <summary>
	/// Serves both as the fade duration and as the lead time before TimeBeforeDeath at which the
	/// multiplayer fade starts, so the fade ends as the menu loads.
	/// </summary>
	private const float fadeInOutTime = 0.25f;
	
	/// <summary>
	/// Fill fraction below which the life bar turns red; with PLAYER_MAX_LIFE of 100 this is 40
	/// life points.
	/// </summary>
	private const float CHANGE_COLOR_LIFE_BAR = 0.4f;
	private const int PLAYER_MAX_LIFE = 100;
	
	private const string GAME_NAME = "Horse Racing Simulator";
	
	public Camera GameCamera;
	public AudioSource SpeedUpAudio;
	
	/// <summary>
	/// Indexed by SingletonPlayerPref.Instance.PlayerCar in Start, so that value must be a valid
	/// index into this array.
	/// </summary>
	public GameObject[] Cars = new GameObject[4];
	public GameObject FadeObject;
	public GameObject NGUIPanel;
	
	public float TimeBeforeDeath = 3f;
	public float ObstacleMinSpawnTime = 1f;
	public float ObstacleMaxSpawnTime = 3f;
	
	public float CameraMinFovWhenAcceleration = 70f;
	public float CameraMaxFovWhenAcceleration = 80f;
	public float CameraFovIncrement = 15f;
	public float ScoreUpdateTime = 0.07f;
	
	public int ScoreIncrement = 2;
	/// <summary>
	/// Score at which the next speed-up fires; Update raises it by SpeedUpIncrement each time,
	/// giving 300, 600, 900 with the defaults.
	/// </summary>
	public int SpeedUpAchievedAt = 300;
	public int SpeedUpIncrement = 300;
	
	public float SpeedUpOriginalScale = 0.1f;
	public float SpeedUpFinalScale = 1.5f;
	public float SpeedIncrementWhenSpeedUp = 5f;
	
	public UILabel ScoreLabel;
	public UILabel TapToAccelerate;
	public UILabel TapToFire;
	public UILabel Go;
	public UILabel SpeedUp;
	public UILabel GameOverLabel;
	public UISprite LifeBar;
	public UISprite NitroIcon;
	public UISprite JumpIcon;
	public UISprite PlayAgain;
	public UISprite ReturnToMenu;
	public UITexture OpacityScreen;
	
	public float LabelOffset;
	public Transform StartPoint;
	public Transform GamePlayPoint;
	
	private int scoreCounter = 0;
	private int CarSelected;
	/// <summary>
	/// Finger id of the touch that started accelerating; only that finger lifting ends
	/// acceleration.
	/// </summary>
	private int touchID;
	/// <summary>
	/// Shake strength, counted down by one per frame rather than by elapsed time.
	/// </summary>
	private float shakeAmount = 0f;
	private float totalTime = 0f;
	private float totalTimeForGameOver = 0f;
	private float waitTime;
	private float scoreUpdateTime = 0f;
	private float timeForRestart;
	private bool playerIsGrounded = true;
	private bool screenTouchedAccel = false;
	private bool screenTouchedJump = false;
	private bool fadeOut = false;
	private bool alreadyChangeColor = false;
	private Vector3 cameraPosition;
	private Vector3 touchLocation;
	private Ray touchLocationRay;
	
	private Color originalLifeColor;
	private Color dyingColor;
	
	/// <summary>
	/// Reused for several posts; its type is overwritten before each post, so the spawn branch in
	/// Update sets it every time instead of relying on the value from Start.
	/// </summary>
	private Notification message;
	private BoolNotification boolMessageAccel;
	private BoolNotification boolMessageJump;
	private FloatNotification floatMessage;
	
	private GameState state;
	
	SceneFade sceneFade;
	
	void Awake()
	{
		//instantiamos el FadeObject y le buscamos el SceneFade, con el Fade de entrada y salida
		 
		GameObject go = Instantiate(FadeObject, Vector3.zero, Quaternion.identity) as GameObject;
		// Created in Awake so sceneFade already exists when Start calls FadeIn and when later
		// handlers call FadeOut.
		sceneFade = go.GetComponent<SceneFade>();
		sceneFade.HideFade();
		
		if(!SingletonPlayerPref.Instance.Multiplayer)
		{
			AndroidGoogleAnalytics.instance.SendView("Gameplay - Single Player");
		}
		else
		{
			AndroidGoogleAnalytics.instance.SendView("Gameplay - Multiplayer");
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		//inicializamos algunas variables y el twener del Tap to Accelerate y del Go y del SpeedUp
		//instanciamos la clase que maneja los controles del caballo, y le pasamos referencias
		
		waitTime = Random.Range(ObstacleMinSpawnTime, ObstacleMaxSpawnTime);
		// Shake offsets are added to this base position, so it must be captured before any shake
		// moves the camera.
		cameraPosition = GameCamera.transform.position;
		originalLifeColor = LifeBar.color;
		dyingColor = Color.red;
		message = new Notification(NotificationType.OnSpawnObstacle);
		boolMessageAccel = new BoolNotification(NotificationType.OnTouchedScreenAccel, false);
		boolMessageJump = new BoolNotification(NotificationType.OnTouchedScreenJump, false);
		floatMessage = new FloatNotification(NotificationType.OnSpeedUp, 0f);
		
		// Update does nothing in this state until OnIntroDone moves it to OnGamePlay.
		state = GameState.OnIntro;
		
		CarSelected	 = SingletonPlayerPref.Instance.PlayerCar;
		
		if(SingletonPlayerPref.Instance.ShouldFadeIn)
		{
			sceneFade.FadeIn(fadeInOutTime);
		}
		
		TweenAlpha[] alphaTween;
		
		alphaTween = TapToAccelerate.GetComponents<TweenAlpha>();
		// Only the first TweenAlpha on each label is set here, as a fade-in; the second is armed
		// in OnTapToAccelerateFirstTweenerFinished, so each label must carry these tweens in that
		// order.
		alphaTween[0].from = 0;
		alphaTween[0].to = 1;
		
		alphaTween = TapToFire.GetComponents<TweenAlpha>();
		alphaTween[0].from = 0;
		alphaTween[0].to = 1;
		
		// Places Go just past the right edge: half the screen plus half the label width, then
		// LabelOffset. For example, a screen of 1280 and a label of 200 give 740 + LabelOffset.
		// OnGoFirstTweenerFinished uses the negated value for the exit.
		Go.transform.localPosition = new Vector3((Screen.width + Go.width) / 2f + LabelOffset, 0, 0);
		TweenPosition[] positionTween = Go.GetComponents<TweenPosition>();
		positionTween[0].from = Go.transform.localPosition;
		
		// Starts the speed-up label at its small scale and records that as the tween origin, so
		// ResetToBeginning restores it.
		SpeedUp.transform.localScale = new Vector3(SpeedUpOriginalScale, SpeedUpOriginalScale, SpeedUpOriginalScale);
		TweenScale scaleTween = SpeedUp.GetComponent<TweenScale>();
		scaleTween.from = SpeedUp.transform.localScale;
		scaleTween.to = new Vector3(SpeedUpFinalScale, SpeedUpFinalScale, SpeedUpFinalScale);
		
		// The car is parented to this object and given its start, gameplay and camera references
		// before Init is called.
		GameObject player = Instantiate(Cars[CarSelected], StartPoint.position, StartPoint.rotation) as GameObject;
		PlayerControls playerControls = player.GetComponent<PlayerControls>();
		playerControls.StartPosition = StartPoint;
		playerControls.GamePlayPosition = GamePlayPoint;
		playerControls.GameCamera = GameCamera;
		player.transform.parent = transform;
		playerControls.Init();
		
		// Each handler here is removed in OnDestroy with a delegate built from the same method; C#
		// delegates with the same target and method compare equal.
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPlayerDestroyed), NotificationType.OnPlayerDestroyed);
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnIntroDone), NotificationType.OnIntroDone);
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPlayerJumps), NotificationType.OnPlayerJumps);
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPlayerLands), NotificationType.OnPlayerLands);
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPlayerHitFromBack), NotificationType.OnPlayerHitFromBack);
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPlayerHitFromSide), NotificationType.OnPlayerHitFromSide);
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPressedReturnToMenu), NotificationType.OnPressedReturnToMenu);
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPressedPlayAgain), NotificationType.OnPressedPlayAgain);
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnVideoShown), NotificationType.OnVideoShown);
	}
	
	void OnDestroy()
	{
		//eliminamos el listener de eventos
		
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnPlayerDestroyed), NotificationType.OnPlayerDestroyed);
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnPlayerJumps), NotificationType.OnPlayerJumps);
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnPlayerLands), NotificationType.OnPlayerLands);
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnPlayerHitFromBack), NotificationType.OnPlayerHitFromBack);
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnPlayerHitFromSide), NotificationType.OnPlayerHitFromSide);
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnIntroDone), NotificationType.OnIntroDone);
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnPressedReturnToMenu), NotificationType.OnPressedReturnToMenu);
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnPressedPlayAgain), NotificationType.OnPressedPlayAgain);
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnVideoShown), NotificationType.OnVideoShown);
	}
	
	// Update is called once per frame
	void Update () 
	{
		//manejamos los diferentes estados del juego, esto depende en gran medida de la animacion del intro.
		if(state == GameState.OnPlayAgain)
		{
			// Refills the life bar at one full bar per second; play resumes only once it is full.
			LifeBar.fillAmount += Time.deltaTime;
			if(LifeBar.fillAmount >= 1f)
			{
				state = GameState.OnGamePlay;
			}
		}
		else if(state == GameState.OnGamePlay)
		{
			//Manejamos los eventos del gameplay
			totalTime += Time.deltaTime;
			// waitTime is redrawn after each spawn, so the gaps are random within the current
			// min–max range.
			if(totalTime >= waitTime)
			{
				// From score 750 on, each post asks for multiple obstacles and the spawn range
				// narrows to 0.5–2 seconds. These fields are overwritten on every spawn past that
				// score, and nothing in this file restores them.
				if(scoreCounter < 750)
				{
					message.type = NotificationType.OnSpawnObstacle;
				}
				else
				{
					message.type = NotificationType.OnSpawnMultipleObstacles;
					ObstacleMinSpawnTime = 0.5f;
					ObstacleMaxSpawnTime = 2f;
				}
				NotificationCenter.defaultCenter.postNotification(message);
				totalTime = 0f;
				waitTime = Random.Range(ObstacleMinSpawnTime, ObstacleMaxSpawnTime);
			}
			
			// Each frame shakeAmount drops by one and the camera is offset from cameraPosition by
			// a random vector of up to ±0.5 per axis, scaled by shakeAmount × 0.002. For example,
			// after dropping to 40 the offset is at most 0.04 per axis.
			if(shakeAmount > 0f)
			{
				shakeAmount--;
				GameCamera.transform.position = cameraPosition + new Vector3(
				        Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f
				    ) * shakeAmount * 0.002f;
			}
			
			scoreUpdateTime += Time.deltaTime;
			// Ticks every ScoreUpdateTime seconds, adding ScoreIncrement while accelerating and 1
			// otherwise. With 0.07 s and 2, that is about 28 points per second while accelerating
			// and 14 while coasting. Resetting to zero drops the leftover time.
			if(scoreUpdateTime >= ScoreUpdateTime)
			{
				scoreCounter += screenTouchedAccel ? ScoreIncrement : 1;
				ScoreLabel.text = scoreCounter.ToString();
				scoreUpdateTime = 0f;
				
				//esto maneja los logros de google play
				for(int i = SingletonPlayerPref.Instance.PlayerAchievements ; i < AppEventHandler.AchievementPoints.Length ; i++)
				{
					if(scoreCounter >= AppEventHandler.AchievementPoints[i])
					{
						if(AppEventHandler.IsPlayerGameCenterAuthenticated())
						{
							GooglePlayManager.instance.UnlockAchievement(AppEventHandler.Achievements[i]);
						}
						SingletonPlayerPref.Instance.PlayerAchievements = i+1;
					}
				}
			}
			
			//Evento de speedup, activa la label del speedup y cambia el valor de la variable global de SpeedIncrement
			if(scoreCounter >= SpeedUpAchievedAt)
			{
				SpeedUpAchievedAt += SpeedUpIncrement;
				floatMessage.varFloat = SpeedIncrementWhenSpeedUp;
				NotificationCenter.defaultCenter.postNotification(floatMessage);
				OnSpeedUpReached();
			}
			
			int touchCount = Input.touchCount;
			for(int i = 0; i < touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				
				// The touch is projected 4.5 units into the scene, and its world x decides the
				// side: x > 0 counts as jump, anything else as accelerate.
				touchLocationRay = GameCamera.ScreenPointToRay(touch.position);
				touchLocation = touchLocationRay.origin + touchLocationRay.direction * 4.5f;
				
				if(touch.phase == TouchPhase.Began)
				{
					if(touchLocation.x > 0.0f)
					{
						// Jump is only sent while grounded, a flag that OnPlayerJumps and
						// OnPlayerLands keep up to date.
						if(playerIsGrounded)
						{
							screenTouchedJump = true;
							boolMessageJump.varBool = true;
							NotificationCenter.defaultCenter.postNotification(boolMessageJump);
						}
					}
					else
					{
						// Only one accelerating finger is tracked; further touches on that side
						// are ignored until it lifts.
						if(!screenTouchedAccel)
						{
							screenTouchedAccel = true;
							boolMessageAccel.varBool = true;
							GetComponent<AudioSource>().Play();
							NotificationCenter.defaultCenter.postNotification(boolMessageAccel);
							touchID = touch.fingerId;
						}
					}
				}
				
				if (touch.phase == TouchPhase.Ended)
		        {
					// Any other finger lifting ends a held jump, whichever side it was on.
					if(screenTouchedAccel && (touchID == touch.fingerId))
					{
						screenTouchedAccel = false;
						boolMessageAccel.varBool = false;
						NotificationCenter.defaultCenter.postNotification(boolMessageAccel);
					}
					else if(screenTouchedJump)
					{
						screenTouchedJump = false;
						boolMessageJump.varBool = false;
						NotificationCenter.defaultCenter.postNotification(boolMessageJump);
					}
				}
			}
			
			//maneja el Fov de la camara durante la aceleracion
			if(screenTouchedAccel)
			{
				// The field of view moves by CameraFovIncrement degrees per second toward the max
				// while accelerating, and back toward the min otherwise.
				if(GameCamera.fieldOfView < CameraMaxFovWhenAcceleration)
				{
					GameCamera.fieldOfView += CameraFovIncrement * Time.deltaTime;
				}
			}
			else
			{
				if(GameCamera.fieldOfView > CameraMinFovWhenAcceleration)
				{
					GameCamera.fieldOfView -= CameraFovIncrement * Time.deltaTime;
				}
			}
		}
		else if(state == GameState.OnGameOver)
		{
			totalTimeForGameOver += Time.deltaTime;
			// The fade starts fadeInOutTime before TimeBeforeDeath, and only in multiplayer;
			// fadeOut limits it to one call. The else keeps both steps from running in the same
			// frame.
			if(!fadeOut && totalTimeForGameOver >= (TimeBeforeDeath - fadeInOutTime))
			{
				if(SingletonPlayerPref.Instance.Multiplayer)
				{
					sceneFade.FadeOut(fadeInOutTime);
				}
				fadeOut = true;
			}
			else if(totalTimeForGameOver >= TimeBeforeDeath)
			{
				if((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer))
				{
					if(SingletonPlayerPref.Instance.Multiplayer)
					{
						LoadMainMenu();
						return;
					}
				}
				
				// Multiplayer goes straight back to the menu with the score saved; single player
				// shows the game-over screen and waits for a button notification.
				if(SingletonPlayerPref.Instance.Multiplayer)
				{
					LoadMainMenu();
				}
				else
				{
					LifeBar.gameObject.transform.parent.gameObject.SetActive(false);
					NitroIcon.gameObject.SetActive(false);
					JumpIcon.gameObject.SetActive(false);
					GameOverLabel.gameObject.SetActive(true);
					PlayAgain.gameObject.SetActive(true);
					ReturnToMenu.gameObject.SetActive(true);
					OpacityScreen.gameObject.SetActive(true);
					
					// The widgets just activated are refreshed and sent an Update message so they
					// lay out at once.
					retinaProUtil.sharedInstance.refreshAllWidgetsPixelPerfect(NGUIPanel);
		            UIPanel panel = NGUIPanel.GetComponent<UIPanel>();
		            if (panel != null)
		                panel.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
					
					// Stretches the dimming texture to the full screen size.
					OpacityScreen.width = Screen.width;
					OpacityScreen.height = Screen.height;
					
					// Update then idles until OnPressedPlayAgain or OnPressedReturnToMenu acts.
					state = GameState.OnWaitingUserResponse;
				}
			}
		}
	}
	
	private void OnIntroDone(Notification note)
	{
		state = GameState.OnGamePlay;
	}
	
	private void OnPlayerDestroyed(Notification note)
	{
		state = GameState.OnGameOver;
	}
	
	private void OnVideoShown(Notification note)
	{
		// Expects a BoolNotification whose flag tells whether the video was shown.
		BoolNotification _note = note as BoolNotification;
		
		if(_note.varBool)
		{
			// Re-posts through NotificationCenter, so this instance's own OnPressedPlayAgain
			// handler restarts the run.
			message.type = NotificationType.OnPressedPlayAgain;
			NotificationCenter.defaultCenter.postNotification(message);
		}
		else
		{
			// When no video is available, closing the native message leads to OnMessageClose,
			// which sends the player back to the menu.
			AndroidMessage msg = AndroidMessage.Create(GAME_NAME, "Sorry! there are no videos available at the moment.");
			msg.addEventListener("complete", new DataEventHandlerFunction(OnMessageClose));
		}
	}
	
	private void OnPressedReturnToMenu(Notification note)
	{
		sceneFade.FadeOut(fadeInOutTime);
		
		// OnMessageClose sets ShowAdRequested before posting the return, so that path skips the ad
		// here; MainMenu.Start then clears the flag and may show one.
		if(!SingletonPlayerPref.Instance.ShowAdRequested && SingletonPlayerPref.Instance.PlaysNumber >= 1)
		{ 
			Debug.Log("Anuncio OnPressedReturnToMenu");
			Heyzap.HZVideoAd.show("score-menu");
		}
		
		// Delays the scene load by the fade time so the fade-out finishes first.
		Invoke("LoadMainMenu",fadeInOutTime);
	}
	
	private void OnPressedPlayAgain(Notification note)
	{
		// Score, speed-up threshold and spawn range are kept, so the run continues from the
		// current score. Only the visuals, shake, game-over timer, colour flag and sprint flag return
		// to their starting values.
		state = GameState.OnPlayAgain;

		//Deshabilitamos todos los botones de la pantalla de Game Over.
		
		PlayAgain.gameObject.SetActive(false);
		GameOverLabel.gameObject.SetActive(false);
		ReturnToMenu.gameObject.SetActive(false);
		OpacityScreen.gameObject.SetActive(false);
		
		//habilitamos todos los elementos necesarios para jugar de nuevo
		
		NitroIcon.gameObject.SetActive(true);
		JumpIcon.gameObject.SetActive(true);
		LifeBar.gameObject.transform.parent.gameObject.SetActive(true);
		
		//re-configuramos todo como modo arranque
		
		LifeBar.color = originalLifeColor;
		shakeAmount = 0f;
		totalTimeForGameOver = 0;
		alreadyChangeColor = false;
		fadeOut = false;
		screenTouchedAccel = false;
		GameCamera.fieldOfView = CameraMinFovWhenAcceleration;
	}
	
	/// <summary>
	/// Keep playerIsGrounded in step with the car, so Update only sends jumps from the ground.
	/// </summary>
	private void OnPlayerJumps(Notification note)
	{
		playerIsGrounded = false;
	}
	
	private void OnPlayerLands(Notification note)
	{
		playerIsGrounded = true;
	}
	
	/// <summary>
	/// A rear hit cancels acceleration and tells listeners, so the player must touch again to
	/// resume. It also starts a shake of strength 10 to 60 before applying the damage carried in
	/// the IntNotification.
	/// </summary>
	private void OnPlayerHitFromBack(Notification note)
	{
		screenTouchedAccel = false;
		boolMessageAccel.varBool = false;
		NotificationCenter.defaultCenter.postNotification(boolMessageAccel);
		IntNotification _note = note as IntNotification;
		shakeAmount = (50 * Random.value + 10);
		OnReceiveDamage(_note.varInt);
	}
	
	private void OnPlayerHitFromSide(Notification note)
	{
		// Side hits only apply damage, with no shake and no loss of acceleration.
		IntNotification _note = note as IntNotification;
		OnReceiveDamage(_note.varInt);
	}
	
	private void OnReceiveDamage(int damage)
	{
		// Damage is in life points out of 100; for example, 25 removes 0.25 of the bar. Once the
		// fill drops below 0.4 the bar turns red, once per run, until OnPressedPlayAgain clears
		// the flag.
		float damageFrac = ((float)damage)/PLAYER_MAX_LIFE;
		LifeBar.fillAmount -= damageFrac;
		
		if(!alreadyChangeColor && LifeBar.fillAmount < CHANGE_COLOR_LIFE_BAR)
		{
			ChangeColor();
		}
	}
	
	private void ChangeColor()
	{
		LifeBar.color = dyingColor;
		alreadyChangeColor = true;
	}
	
	//Callback handlers
	
	public void OnTapToAccelerateFirstTweenerFinished()
	{
		TweenAlpha[] alphaTween;

		alphaTween = TapToAccelerate.GetComponents<TweenAlpha>();
		// Arms the second TweenAlpha on both labels as a fade-out.
		alphaTween[1].from = 1;
		alphaTween[1].to = 0;
		alphaTween[1].enabled = true;
		
		alphaTween = TapToFire.GetComponents<TweenAlpha>();
		alphaTween[1].from = 1;
		alphaTween[1].to = 0;
		alphaTween[1].enabled = true;
	}
	
	public void OnTapToAccelerateSecondTweenerFinished()
	{
		TweenPosition[] positionTween = Go.GetComponents<TweenPosition>();

		// Starts Go's slide-in and removes the tap hints, which have faded out by now.
		positionTween[0].enabled = true;
		
		NGUITools.Destroy(TapToAccelerate.gameObject);
		NGUITools.Destroy(TapToFire.gameObject);
	}
	
	public void OnGoFirstTweenerFinished()
	{
		TweenPosition[] positionTween = Go.GetComponents<TweenPosition>();

		// The exit tween starts where the slide-in ended and goes to the mirror of the start
		// position, past the left edge.
		positionTween[1].from = Go.transform.localPosition;
		positionTween[1].to = new Vector3(-((Screen.width + Go.width) / 2f + LabelOffset), 0, 0);
		positionTween[1].enabled = true;
	}
	
	public void OnGoSecondTweenerFinished()
	{
		NGUITools.Destroy(Go.gameObject);
	}
	
	private void OnSpeedUpReached()
	{
		SpeedUp.gameObject.SetActive(true);
		TweenScale scaleTween = SpeedUp.GetComponent<TweenScale>();
		scaleTween.PlayForward();
		
		SpeedUpAudio.Play();
	}
	
	public void OnSpeedUpTweenerFinished()
	{
		// Hides the banner and rewinds the tween, so the next speed-up plays from
		// SpeedUpOriginalScale again.
		SpeedUp.gameObject.SetActive(false);
		TweenScale scaleTween = SpeedUp.GetComponent<TweenScale>();
		scaleTween.ResetToBeginning();
	}
	
	private void LoadMainMenu()
	{
		// The score is stored before the scene change, for the menu to read.
		SingletonPlayerPref.Instance.ActualScore = scoreCounter;
		Application.LoadLevel("MainMenu");
	}
	
	private void OnMessageClose(CEvent e)
	{
		AndroidMessage msg = e.dispatcher as AndroidMessage;
		// Stops listening on the closed message, then marks the ad as requested and posts the
		// return to the menu through the shared message object.
		msg.removeEventListener("complete", new DataEventHandlerFunction(OnMessageClose));

		SingletonPlayerPref.Instance.ShowAdRequested = true;
		message.type = NotificationType.OnPressedReturnToMenu;
		NotificationCenter.defaultCenter.postNotification(message);
		
	}
}
