// Replacement for the NGUI widget library: widget state and click/change callbacks, no drawing.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
}

/// <summary>A callback kept in a list such as UIButton.onClick.</summary>
public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback m_callback;

	public EventDelegate(Callback call) { m_callback = call; }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate item in list.ToArray())
			item.m_callback();
	}
}

public class UIButton : MonoBehaviour
{
	public string normalSprite = string.Empty;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick() { EventDelegate.Execute(onClick); }
}

/// <summary>Setting value shows it in the input's label and runs onChange.</summary>
public class UIInput : MonoBehaviour
{
	private string m_value = string.Empty;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public string value
	{
		get { return m_value; }
		set
		{
			// onChange runs on every set, even when the value is unchanged; NGUI's UIInput runs it
			// only when the value actually changes.
			m_value = value;
			UILabel shown = label != null ? label : GetComponentInChildren<UILabel>();
			if (shown != null)
				shown.text = value;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null)
			onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

/// <summary>Moves a factor between 0 and 1 over duration seconds, forward or back, each frame.</summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once }

	private float m_factor;
	private float m_direction;

	public float duration = 1f;
	public Style style = Style.Once;

	/// <summary>
	/// Unlike NGUI, whose tweener starts playing forward as soon as it is enabled, nothing moves
	/// here until one of these is called, and the factor then moves linearly, without NGUI's
	/// animation curve.
	/// </summary>
	public void PlayForward() { _Play(1f); }
	public void PlayReverse() { _Play(-1f); }

	private void _Play(float direction)
	{
		m_direction = direction;
		enabled = true;
	}

	void Update()
	{
		if (m_direction == 0f)
			return;
		m_factor = Mathf.Clamp01(m_factor + m_direction * Time.deltaTime / duration);
		OnUpdate(m_factor);
		if (style == Style.Once && (m_factor == 0f || m_factor == 1f))
			m_direction = 0f;
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}
