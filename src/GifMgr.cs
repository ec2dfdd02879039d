/*
 * Captures a timed burst of screenshots with the UI hidden. beginCreateGif shows a mask and starts
 * a coroutine that saves one PNG to mPath1, then five JPGs numbered 10 to 14 under
 * persistentDataPath/ScreenShot/, with the label counting down from 4 to 1 between them. Start
 * builds the folder and mPath1, so it must run before beginCreateGif.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class GifMgr : MonoBehaviour
{
	private string mPath1;
	
	public UILabel LbTitle;
	public UILabel lbNumber;
	public GameObject maskPanle;
	
	public Transform MainCameraTrans;
	
	public Transform UIRoot;
	private string dirPath = string.Empty;
	
	/// <summary>
	/// Number of the next numbered shot; it runs from 10 to 14 within one sequence and is reset to
	/// 10 at the end.
	/// </summary>
	private int shotIndex = 10;
	void Start ()
	{
		maskPanle.SetActive (false);
		LbTitle.text = "请保持对准摄像头动作，我们即将定时截取一组屏幕图片";
		lbNumber.text = "5";
		
		dirPath = Application.persistentDataPath + "/ScreenShot/";
		
		// Creates the folder on first run; every capture is given a full path inside it.
		if (!Directory.Exists (dirPath)) {
			Directory.CreateDirectory (dirPath);
		}
		
		mPath1 = dirPath + "ScreenShot1.png";
		Debug.Log (mPath1);
	}
	
	/// <summary>
	/// Each shot hides UIRoot, waits one frame and then the end of frame so the capture contains no
	/// UI, and re-shows UIRoot for one second of countdown.
	/// </summary>
	IEnumerator CaptureByUnityNew (string mFileName)
	{
		yield return new WaitForSeconds (2.0f);
		UIRoot.gameObject.SetActive (false);
		
		yield return 1;
		
		yield return new WaitForEndOfFrame ();
		Application.CaptureScreenshot (mFileName, 0);
		
		yield return new WaitForSeconds (1.0f);
		
		
		yield return new WaitForEndOfFrame ();
		// The shot index is only incremented after capturing, so the first numbered file is
		// ScreenShot10.jpg.
		mFileName = dirPath + "ScreenShot" + shotIndex + ".jpg";
		Application.CaptureScreenshot (mFileName, 0);
		shotIndex++;
		LbTitle.text = "即将开始截取下一个";
		
		lbNumber.text = "4";
		UIRoot.gameObject.SetActive (true);
		yield return new WaitForSeconds (1.0f);
		UIRoot.gameObject.SetActive (false);
		
		yield return 1;
		yield return new WaitForEndOfFrame ();
		mFileName = dirPath + "ScreenShot" + shotIndex + ".jpg";
		Application.CaptureScreenshot (mFileName, 0);
		shotIndex++;
		lbNumber.text = "3";
		UIRoot.gameObject.SetActive (true);
		yield return new WaitForSeconds (1.0f);
		UIRoot.gameObject.SetActive (false);
		
		yield return 1;
		yield return new WaitForEndOfFrame ();
		mFileName = dirPath + "ScreenShot" + shotIndex + ".jpg";
		Application.CaptureScreenshot (mFileName, 0);
		shotIndex++;
		lbNumber.text = "2";
		UIRoot.gameObject.SetActive (true);
		yield return new WaitForSeconds (1.0f);
		UIRoot.gameObject.SetActive (false);
		
		yield return 1;
		yield return new WaitForEndOfFrame ();
		mFileName = dirPath + "ScreenShot" + shotIndex + ".jpg";
		Application.CaptureScreenshot (mFileName, 0);
		shotIndex++;
		lbNumber.text = "1";
		UIRoot.gameObject.SetActive (true);
		yield return new WaitForSeconds (1.0f);
		UIRoot.gameObject.SetActive (false);
		
		yield return 1;
		yield return new WaitForEndOfFrame ();
		mFileName = dirPath + "ScreenShot" + shotIndex + ".jpg";
		// The last shot, number 14, does not increment shotIndex because it is reset to 10 just
		// below.
		Application.CaptureScreenshot (mFileName, 0);
		UIRoot.gameObject.SetActive (true);
		
		// Restores the initial texts and numbering and hides the mask so the sequence can be started
		// again.
		shotIndex = 10;
		lbNumber.text = "5";
		LbTitle.text = "请保持对准摄像头动作，我们即将定时截取一组屏幕图片";
		maskPanle.SetActive (false);
	}
	
	/// <summary>
	/// The mask stays visible until the coroutine's final step hides it.
	/// </summary>
	public void beginCreateGif ()
	{
		maskPanle.SetActive (true);
		StartCoroutine (CaptureByUnityNew (mPath1));
	}
}
