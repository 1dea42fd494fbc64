using UnityEngine;

/// <summary>
/// The game-over buttons. The tapped object's name selects the post, as in MainMenu.
/// </summary>
public class GameOverButtons : MonoBehaviour 
{
	private void OnClick()
	{
		string ID = UICamera.currentTouch.current.name;
		
		if(ID == "PlayAgain")
		{
			NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnPressedPlayAgain));
		}
		else if(ID == "ReturnToMenu")
		{
			NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnPressedReturnToMenu));
		}
	}
}
