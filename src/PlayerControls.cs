/*
 * Moves the horse in from StartPosition to GamePlayPosition after Init, then runs one jump at a
 * time and counts down its life. It talks to the rest of the game only through NotificationCenter:
 * it listens for jump touches, both kinds of hit and the play-again press, and it posts
 * OnIntroDone, OnPlayerJumps, OnPlayerLands and OnPlayerDestroyed. The intro and the jump share
 * one timer, and the intro takes priority in Update, so a jump's arc only plays once the intro has
 * ended.
 */
using UnityEngine;

/// <summary>
/// The horse. Init puts it on StartPosition and runs it in to GamePlayPosition, then it jumps on
/// request while on the ground and keeps its life against hits.
/// </summary>
public class PlayerControls : MonoBehaviour 
{
	private const int PLAYER_MAX_LIFE = 100;
	
	public Transform StartPosition;
	public Transform GamePlayPosition;
	public Camera GameCamera;
	
	public float IntroTime = 3f;
	public float JumpTime = 0.8f;
	public float JumpHeight = 2f;
	
	private int life = PLAYER_MAX_LIFE;
	private float timer = 0f;
	private bool onIntro = false;
	private bool isJumping = false;
	private bool destroyed = false;
	/// <summary>
	/// Post reuses this single message and rewrites its type each time, so the type set here is
	/// overwritten before any post.
	/// </summary>
	private Notification message = new Notification(NotificationType.OnIntroDone);
	
	/// <summary>
	/// Runs after LevelController has set the positions and the camera.
	/// </summary>
	public void Init()
	{
		transform.position = StartPosition.position;
		timer = 0f;
		onIntro = true;
	}
	
	void Start()
	{
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnTouchedScreenJump), NotificationType.OnTouchedScreenJump);
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPlayerHit), NotificationType.OnPlayerHitFromBack);
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPlayerHit), NotificationType.OnPlayerHitFromSide);
		NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnPressedPlayAgain), NotificationType.OnPressedPlayAgain);
	}
	
	void OnDestroy()
	{
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnTouchedScreenJump), NotificationType.OnTouchedScreenJump);
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnPlayerHit), NotificationType.OnPlayerHitFromBack);
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnPlayerHit), NotificationType.OnPlayerHitFromSide);
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnPressedPlayAgain), NotificationType.OnPressedPlayAgain);
	}
	
	void Update()
	{
		if(onIntro)
		{
			timer += Time.deltaTime;
			// Lerp clamps its fraction to 1, so the frame that passes IntroTime lands exactly on
			// GamePlayPosition; with IntroTime 3, a timer of 1.5 puts the horse halfway.
			transform.position = Vector3.Lerp(StartPosition.position, GamePlayPosition.position, timer / IntroTime);
			if(timer >= IntroTime)
			{
				onIntro = false;
				Post(NotificationType.OnIntroDone);
			}
		}
		else if(isJumping)
		{
			// The jump rises and falls on a parabola that peaks at JumpHeight halfway through.
			timer += Time.deltaTime;
			float jump = Mathf.Clamp01(timer / JumpTime);
			// With JumpHeight 2 and JumpTime 0.8, a timer of 0.4 gives jump 0.5 and a height of 4
			// * 2 * 0.5 * 0.5 = 2. Clamp01 brings the horse back to height 0 exactly when jump
			// reaches 1.
			transform.position = GamePlayPosition.position + new Vector3(0f, 4f * JumpHeight * jump * (1f - jump), 0f);
			if(jump >= 1f)
			{
				isJumping = false;
				Post(NotificationType.OnPlayerLands);
			}
		}
	}
	
	private void OnTouchedScreenJump(Notification note)
	{
		BoolNotification _note = note as BoolNotification;
		// A note with varBool false does nothing, and a request during a jump does nothing, so a
		// jump cannot be restarted mid-air.
		if(_note.varBool && !isJumping)
		{
			isJumping = true;
			timer = 0f;
			Post(NotificationType.OnPlayerJumps);
		}
	}
	
	private void OnPlayerHit(Notification note)
	{
		IntNotification _note = note as IntNotification;
		life -= _note.varInt;
		// Life may go below zero. The destroyed flag makes OnPlayerDestroyed post only once per
		// life: with 25 per hit, the fourth hit takes life from 25 to 0, and later hits post
		// nothing.
		if(life <= 0 && !destroyed)
		{
			destroyed = true;
			Post(NotificationType.OnPlayerDestroyed);
		}
	}
	
	private void OnPressedPlayAgain(Notification note)
	{
		// Only life and the destroyed flag are reset here; position and timer are left as they
		// are.
		life = PLAYER_MAX_LIFE;
		destroyed = false;
	}
	
	private void Post(NotificationType type)
	{
		message.type = type;
		NotificationCenter.defaultCenter.postNotification(message);
	}
}
