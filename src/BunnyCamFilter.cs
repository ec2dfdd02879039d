using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Photo panel: shows the photo with one preview button per effect. A tapped preview has its effect
/// rendered at full size onto the photo; back hides the panel and calls the callback.
/// </summary>
public class BunnyCamFilter : MonoBehaviour
{
	public delegate void OnBack();

	public BunnyCamEffectControler effectControler;
	public GameObject panel;
	public UITexture photo;
	public GameObject btnBack;
	/// <summary>
	/// Inactive button that is copied once per preview, beside itself.
	/// </summary>
	public GameObject previewTemplate;

	private OnBack m_callback;
	private List<GameObject> m_previews = new List<GameObject>();

	public void setCallback(OnBack callback)
	{
		m_callback = callback;
	}

	public void Show(Texture2D photoTexture)
	{
		Show(photoTexture, new List<Texture2D>());
	}

	public void Show(Texture2D photoTexture, List<Texture2D> previews)
	{
		panel.SetActive(true);
		photo.mainTexture = photoTexture;
		UIEventListener.Get(btnBack).onClick = _OnBack;

		foreach (GameObject old in m_previews)
			Destroy(old);
		m_previews.Clear();

		for (int i = 0; i < previews.Count; i++)
		{
			GameObject button = Instantiate(previewTemplate) as GameObject;
			button.name = "Preview" + i;
			button.transform.parent = previewTemplate.transform.parent;
			button.SetActive(true);
			button.GetComponent<UITexture>().mainTexture = previews[i];
			UIEventListener.Get(button).onClick = _OnPreview;
			m_previews.Add(button);
		}
	}

	private void _OnPreview(GameObject button)
	{
		int idx = int.Parse(button.name.Replace("Preview", string.Empty));
		StartCoroutine(effectControler.MakeFilter(idx, _OnFilterOk));
	}

	private void _OnFilterOk(Texture2D texture)
	{
		photo.mainTexture = texture;
	}

	private void _OnBack(GameObject obj)
	{
		panel.SetActive(false);
		if (m_callback != null)
			m_callback();
	}
}
