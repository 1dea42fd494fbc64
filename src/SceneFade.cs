using UnityEngine;

/// <summary>
/// The full-screen fade. It drives the alpha of the UITexture on its object: FadeIn goes from
/// covered to clear, FadeOut from clear to covered and then posts OnFadeOutDone.
/// </summary>
public class SceneFade : MonoBehaviour {
	public const float DefaultFadeTime = 0.5f;
	private UITexture texture;
	private Notification fadeOutDoneMessage;
	private float fromAlpha;
	private float toAlpha;
	private float fadeTime;
	private float elapsedTime;
	private bool fading = false;
	
	// Awake, not Start: LevelController hides the fade from its own Awake.
	void Awake() {
		texture = GetComponent<UITexture>();
		fadeOutDoneMessage = new Notification(NotificationType.OnFadeOutDone);
	}
	
	void Update() {
		if (!fading) {
			return;
		}
		elapsedTime += Time.deltaTime;
		texture.alpha = Mathf.Lerp(fromAlpha, toAlpha, elapsedTime / fadeTime);
		if (elapsedTime >= fadeTime) {
			fading = false;
			if (toAlpha > 0f) {
				NotificationCenter.defaultCenter.postNotification(fadeOutDoneMessage);
			}
		}
	}
	
	public void HideFade() {
		fading = false;
		texture.alpha = 0f;
	}
	
	public void FadeIn(float time = DefaultFadeTime) {
		StartFade(1f, 0f, time);
	}
	
	public void FadeOut(float time = DefaultFadeTime) {
		StartFade(0f, 1f, time);
	}
	
	private void StartFade(float from, float to, float time) {
		fromAlpha = from;
		toAlpha = to;
		fadeTime = time;
		elapsedTime = 0f;
		texture.alpha = from;
		fading = true;
	}
}
