using UnityEngine;

/// <summary>
/// Popup showing a message from the content table. A Normal box closes when its OK button is
/// tapped, an AutoDisappear box by itself after two seconds.
/// </summary>
public class MessageBox : MonoBehaviour
{
	public enum Type { Closed, Normal, AutoDisappear }

	public UILabel label;
	public GameObject btnOK;

	private Type m_status = Type.Closed;
	private float m_timer;

	public Type Status { get { return m_status; } }

	public void Show(int id)
	{
		Show(id, Type.Normal, string.Empty);
	}

	public void Show(int id, Type type, string text)
	{
		gameObject.SetActive(true);
		UIEventListener.Get(btnOK).onClick = _OnOK;
		btnOK.SetActive(type == Type.Normal);
		label.text = DataBaseHandler.Instance().GetContent(id) + text;
		m_status = type;
		m_timer = 0f;
	}

	void Update()
	{
		if (m_status == Type.AutoDisappear)
		{
			m_timer += Time.deltaTime;
			if (m_timer >= 2f)
				_Close();
		}
	}

	private void _OnOK(GameObject obj)
	{
		_Close();
	}

	private void _Close()
	{
		m_status = Type.Closed;
		gameObject.SetActive(false);
	}
}
