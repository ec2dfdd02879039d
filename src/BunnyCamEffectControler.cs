/*
 * Captures screenshots for a photo-filter flow. Screenshot_Mobile grabs a full-size shot from the
 * main camera and shows it. It then renders each effect in turn through this object's camera into
 * small thumbnails, which it hands to the filter panel. MakeFilter later renders one chosen effect
 * at full size. Start must run first, because it caches the camera and root size that _Screenshot
 * uses and sizes rt_big.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BunnyCamEffectControler : MonoBehaviour {
	public RenderTexture rt_small;
	public RenderTexture rt_big;
	public BunnyCamFilter filterPanel;
	public BunnyCamMain mainPanel;
	public MonoBehaviour[] effects;
	private Camera m_effectCamera;

	private Vector2 m_rootSize=Vector2.zero;

	public IEnumerator Screenshot_Mobile() {
		yield return new WaitForEndOfFrame();
		yield return null;
		Camera.main.targetTexture=rt_big;
		// The yield gives the main camera one frame to render into rt_big before _Screenshot reads
		// it.
		yield return null;
		Texture2D source=_Screenshot(0);
		Camera.main.targetTexture=null;
		mainPanel.PauseTracking();
		m_effectCamera.targetTexture=rt_small;

		UITexture photoTexture=GameObject.Find("PhotoTexture").GetComponent<UITexture>();
		photoTexture.mainTexture=source;
		yield return null;
		
		List<Texture2D> miniTextureList=new List<Texture2D>();
		
		for(int i=0;i<effects.Length;i++) {
			Debug.Log("Screenshot: small idx=" + i);
			effects[i].enabled=true;
			// The yield lets the effect camera render one frame with only this effect enabled. The
			// effect is disabled afterwards so the next thumbnail starts clean.
			yield return null;
			miniTextureList.Add(_Screenshot(1));
			effects[i].enabled=false;
		}

		filterPanel.Show(source,miniTextureList);

		Debug.Log("Screenshot ok. MiniTextureCount="+miniTextureList.Count);
	}

	public delegate void MakeFilterOk_cb(Texture2D texture);

	/// <summary>
	/// idx must be a valid index into effects. The chosen effect renders into rt_big, and after one
	/// frame the full-size result goes to callback.
	/// </summary>
	public IEnumerator MakeFilter(int idx,MakeFilterOk_cb callback) {
		m_effectCamera.targetTexture=rt_big;
		effects[idx].enabled=true;
		yield return null;
		Texture2D ret=_Screenshot(0);
		effects[idx].enabled=false;
		callback(ret);
		Debug.Log("Make filter ok.");
	}

	void Start() {
		m_effectCamera=GetComponent<Camera>();
		m_rootSize=ScreenAdaptive.GetRootSize();
		
		rt_big.width=Mathf.CeilToInt(m_rootSize.x);
		rt_big.height=Mathf.CeilToInt(m_rootSize.y);
	}
	/// <summary>
	/// Status 0 reads rt_big at the root size, truncated to int. Status 1 reads a fixed 150x266
	/// region of rt_small. Any other value leaves RenderTexture.active unchanged.
	/// </summary>
	private Texture2D _Screenshot(int status) {
		int w=(int)m_rootSize.x,h=(int)m_rootSize.y;
		switch(status) {
		case 0: //big screenshot
			RenderTexture.active=rt_big;
			break;
		case 1: //small screenshot
			RenderTexture.active=rt_small;
			w=150;h=266;
			break;
		}

		
		Texture2D grabImg=new Texture2D(w,h,TextureFormat.RGB24,false);
		grabImg.ReadPixels(new Rect(0,0,w,h),0,0);
		grabImg.Apply();
		RenderTexture.active=null;
		return grabImg;
	}
}
