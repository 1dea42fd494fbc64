using System.Collections.Generic;
using UnityEngine;

public delegate void OnNotificationDelegate(Notification note);

/// <summary>
/// The one message hub of the game. Each NotificationType has its own list of listeners, and a post
/// reaches only the listeners of its type.
/// </summary>
public class NotificationCenter
{
	private static NotificationCenter instance;
	
	/// <summary>
	/// One list per type, sized by TotalNotifications.
	/// </summary>
	private List<OnNotificationDelegate>[] listeners = new List<OnNotificationDelegate>[(int)NotificationType.TotalNotifications];
	
	public static NotificationCenter defaultCenter
	{
		get
		{
			if(instance == null)
			{
				instance = new NotificationCenter();
			}
			return instance;
		}
	}
	
	public void addListener(OnNotificationDelegate newListenerDelegate, NotificationType type)
	{
		int typeInt = (int)type;
		if(listeners[typeInt] == null)
		{
			listeners[typeInt] = new List<OnNotificationDelegate>();
		}
		listeners[typeInt].Add(newListenerDelegate);
	}
	
	/// <summary>
	/// A new delegate for the same method of the same object removes the one that was added.
	/// </summary>
	public void removeListener(OnNotificationDelegate listenerDelegate, NotificationType type)
	{
		int typeInt = (int)type;
		if(listeners[typeInt] != null)
		{
			listeners[typeInt].Remove(listenerDelegate);
		}
	}
	
	public void postNotification(Notification note)
	{
		int typeInt = (int)note.type;
		if(listeners[typeInt] == null)
		{
			return;
		}
		// A copy, because a listener may add or remove listeners while the post runs.
		foreach(OnNotificationDelegate listener in listeners[typeInt].ToArray())
		{
			listener(note);
		}
	}
}

public class Notification
{
	public NotificationType type;
	
	public Notification(NotificationType type)
	{
		this.type = type;
	}
}

public class BoolNotification : Notification
{
	public bool varBool;
	
	public BoolNotification(NotificationType type, bool varBool) : base(type)
	{
		this.varBool = varBool;
	}
}

public class IntNotification : Notification
{
	public int varInt;
	
	public IntNotification(NotificationType type, int varInt) : base(type)
	{
		this.varInt = varInt;
	}
}

public class FloatNotification : Notification
{
	public float varFloat;
	
	public FloatNotification(NotificationType type, float varFloat) : base(type)
	{
		this.varFloat = varFloat;
	}
}
