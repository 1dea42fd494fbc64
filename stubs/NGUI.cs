// Stand-in for NGUI, the UI kit: widgets that hold what the screen would show, tweens that move
// them frame by frame, and the tapped-object lookup. Only the members that the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100, height = 30;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	private float fill = 1f;
	public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour { }

public class UIToggle : MonoBehaviour
{
	public bool value;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>A tap flips the toggle and runs its onChange delegates.</summary>
	void OnClick()
	{
		value = !value;
		EventDelegate.Execute(onChange);
	}
}

public class EventDelegate
{
	public delegate void Callback();
	private readonly Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate(callback)); }

	public static void Remove(List<EventDelegate> list, Callback callback) { list.RemoveAll(d => d.callback == callback); }

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.callback();
	}
}

/// <summary>Moves its target from the start to the end value over duration seconds, then disables
/// itself and runs onFinished.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	private float factor;

	protected abstract void Apply(float f);

	public void Update()
	{
		factor = duration > 0 ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1f;
		Apply(factor);
		if (factor >= 1f)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	public void PlayForward() { enabled = true; }

	public void ResetToBeginning()
	{
		factor = 0f;
		Apply(0f);
	}
}

public class TweenAlpha : UITweener
{
	public float from, to = 1f;
	protected override void Apply(float f) { GetComponent<UIWidget>().alpha = Mathf.Lerp(from, to, f); }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Apply(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from, to = new Vector3(1, 1, 1);
	protected override void Apply(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

public static class UICamera
{
	public class MouseOrTouch
	{
		public GameObject current;
	}

	/// <summary>The touch being handled; the host sets current to the tapped object.</summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}

public static class NGUITools
{
	public static void Destroy(Object obj) { Object.Destroy(obj); }
}
