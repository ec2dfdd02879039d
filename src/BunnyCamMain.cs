/*
 * Runs the face-tracking camera screen. It builds a list of selectable rabbit overlays from the
 * scene's button grid and marks each one locked or unlocked from a bit field stored under
 * "rabbit_unlock". Each frame it shows the selected overlay only while a face is detected and
 * tracking is not paused. Choosing a locked rabbit opens a scan panel, and _Update reads
 * Scan.scanOk or Scan.scanCancel to either unlock and save the bit or restore the previous choice.
 * Photo and video buttons hide the bars, capture or record, and then restore them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BunnyCamMain : ScreenBase
{
	/// <summary>
	/// Pairs one overlay with its button's lock mark; every method here that changes isLocked also
	/// sets the mark's visibility to match it.
	/// </summary>
	private class RabbitInfo
	{
		public bool isLocked;
		public GameObject rabbit;
		public GameObject lockMark;
	}

	public GameObject[] rabbits;
	public MessageBox msgBoxNormal;
	public MessageBox msgBoxAutoDisappear;
	public GameObject scanPannel;
	
	public GameObject btnToScan;
	public GameObject BtnCloseScan;
    
	public RigidFaceTracking faceTracking;
	public BunnyCamEffectControler effectControler;
	
	private UILabel TipBarLabel;
    [SerializeField]
	private static int s_selected = 0;
	[SerializeField]
	private static int s_oldSelected;
    [SerializeField]
    private GameObject LightScreenEffect;

    public GameObject mainPanel;
	
	private GameObject m_tipsBar;
	private GameObject m_topBar;
	private GameObject m_bottomBar;
	private GameObject m_rabbitBar;

	private BunnyCamFilter m_filterPanel;
	
	private GameObject[] m_btnCheats = new GameObject[2];
	private List<RabbitInfo> m_rabbitList = new List<RabbitInfo> ();
    private List<GameObject> m_rabbitBtn = new List<GameObject>();
    [SerializeField]
	private Transform[] m_UINeedToRotate;
	
	private bool m_pauseDetected;
	private bool m_useFrontal;
	/// <summary>
	/// The last detection result that was acted on, so the overlay and tips bar are toggled only
	/// when detection changes.
	/// </summary>
	private bool m_detectedStatus;
	private Vector3 UIRotation =	Vector3.zero;

	private Database.BaseInfo m_baseInfo;
	/// <summary>
	/// Counts seconds of unpaused tracking and wraps to zero once it passes 10 while no face is
	/// detected.
	/// </summary>
	private float UpdateTimer;

	public bool cheatFlag = true;
	public bool isLandcapeEmo = true;    

	/// <summary>
	/// Lets _Update handle detection again; the overlay is shown at once only if a face is already
	/// detected.
	/// </summary>
	public void StartTracking()
	{
		m_pauseDetected = false;
		if(faceTracking.IsDetected)
		{
			m_rabbitList[s_selected].rabbit.SetActive(true);			
		}
	}   

	/// <summary>
	/// Stops _Update from toggling the overlay and immediately hides both the overlay and the light
	/// effect.
	/// </summary>
	public void PauseTracking()
	{
		m_pauseDetected = true;
		LightScreenEffect.SetActive(false);
		m_rabbitList[s_selected].rabbit.SetActive(false);
	}

	/// <summary>
	/// Only sets the pause flag, leaving the current overlay and effect visible as they are.
	/// </summary>
	public void PauseTrackingWithAnimation()
	{
		m_pauseDetected = true;
	}

	public override void _Start()
	{
		base._Start();

		// DataBaseHandler is initialised only when screensLoaded is 1.
		if (screensLoaded == 1) {
			DataBaseHandler.Instance().InIt ();
		}
		
		// _UIInit must run first, because it creates the RabbitInfo entries that _RabbitInit fills
		// with overlays and lock state.
		_UIInit();
		_RabbitInit();		
        LogScreen("FaceTracking_Main");
		
	}

	public override void _Update()
	{
		base._Update();
		// While the camera is switching, the whole frame is skipped, including scan results and
		// detection.
		if(faceTracking.IsChanging)
			return;
		
		// isLandcapeEmo is set in _OnSelectRabbit for indices below 5; it picks a 270° target
		// rotation and the matching tip text.
		if(isLandcapeEmo) {
			UIRotation =new  Vector3(0.0f,0.0f,270.0f);

                TipBarLabel.text = "请解除竖屏锁定，保持脸部在绿色区域内进行识别";
		} else {
			UIRotation = new Vector3(0.0f,0.0f,0.0f);
			TipBarLabel.text = "请在正常光线下，保持脸部在绿色区域内进行识别";
		}
		
		if(m_UINeedToRotate != null)
		{
			foreach( Transform tf in m_UINeedToRotate)
			{
				// Each angle moves 6·deltaTime of the remaining distance per frame. At 60 fps that
				// is 0.1, so a turn from 0 to 270 covers 27° in the first frame.
				if (tf.localEulerAngles.z<= 0 || tf.localEulerAngles.z >-90|| tf.localEulerAngles.z > 270 || tf.localEulerAngles.z<=360)
					tf.localEulerAngles = Vector3.Lerp(tf.localEulerAngles,UIRotation,Time.deltaTime*6);
			}
		}
 
		// Rabbit buttons get the same easing toward UIRotation.
		foreach(GameObject go in m_rabbitBtn)
		{
			go.transform.localEulerAngles = Vector3.Lerp(go.transform.localEulerAngles,UIRotation,Time.deltaTime*6);
		}
		
		// Each scan flag is cleared as soon as it is read, so a result is handled only once.
		if(Scan.scanOk)
		{
			Scan.scanOk = false;
			scanPannel.SetActive(false);
			Debug.Log("Scan ok: idx = " + s_selected);
			if(m_rabbitList[s_selected].isLocked)
			{
				Debug.Log("Show popup");
                msgBoxAutoDisappear.Show(21, MessageBox.Type.AutoDisappear, string.Empty);
                _UnlockRabbit();
			}
		}
		else if(Scan.scanCancel)
		{
			// On cancel, the locked pick is dropped and the previous index restored with its
			// overlay hidden. m_detectedStatus is not reset, so the overlay returns only on the
			// next detection change.
			m_rabbitList[s_selected].rabbit.SetActive(false);
			s_selected = s_oldSelected;
			m_rabbitList[s_selected].rabbit.SetActive(false);
			m_tipsBar.SetActive(true);
			Scan.scanCancel = false;
		}
		
		if(!m_pauseDetected)
		{
			bool detected = faceTracking.IsDetected;
			
			// Acts only on a change: false to true shows the overlay and hides the tips bar once,
			// not on every frame.
			if(detected != m_detectedStatus)
			{
				m_rabbitList[s_selected].rabbit.SetActive(detected);
				m_tipsBar.SetActive(!detected);
				m_detectedStatus = detected;
			}

			// Example: with no face and UpdateTimer at 10.02, it drops to 0 and then gains this
			// frame's deltaTime.
			if (!faceTracking.IsDetected && UpdateTimer > 10)
			{
				UpdateTimer = 0;
			}
			UpdateTimer += Time.deltaTime;
		}
		
		// The light effect is forced off whenever index 4 isn't selected or no face is detected.
		if(s_selected != 4 || !faceTracking.IsDetected)
		{
			LightScreenEffect.SetActive(false);
		}
		
		// The tips bar stays hidden while the normal message box's Status is anything but Closed.
		if(m_tipsBar.activeSelf && msgBoxNormal.Status != MessageBox.Type.Closed)
		{
			m_tipsBar.SetActive(false);
		}
	}
	
	/// <summary>
	/// Does the same restore as a scan cancel, but also shows the restored overlay again if a face
	/// is detected, then hides the scan panel.
	/// </summary>
	private void _OnCloseScan(GameObject _o)
	{
		m_rabbitList[s_selected].rabbit.SetActive(false);
		s_selected = s_oldSelected;
		m_rabbitList[s_selected].rabbit.SetActive(false);
		m_tipsBar.SetActive(true);
		if(faceTracking.IsDetected)
		{
			m_rabbitList[s_oldSelected].rabbit.SetActive(true);
		}
		scanPannel.SetActive(false);
	}
	
	private void _UIInit()
	{
		// Starts in landscape mode until a rabbit button changes it.
		isLandcapeEmo = true;

		// Every FindChild result here is dereferenced straight away, so each named child must
		// exist.
		m_tipsBar = transform.FindChild("TipsBar").gameObject;

		m_topBar = transform.FindChild("TopBar").gameObject;
		m_bottomBar = transform.FindChild("BottomBar").gameObject;
		m_rabbitBar = transform.FindChild ("RabbitBar").gameObject;

		TipBarLabel = m_UINeedToRotate[0].FindChild("TipbarLabel").GetComponent<UILabel>();
		m_filterPanel = GameObject.Find("FilterPanel").GetComponent<BunnyCamFilter>();
		
		UIEventListener.Get(btnToScan).onClick = this._OnScan;
		UIEventListener.Get(BtnCloseScan).onClick = this._OnCloseScan;

		UIEventListener.Get(m_topBar.transform.FindChild("BtnTurnOver").gameObject).onClick = _OnTurnOver;
		UIEventListener.Get(m_topBar.transform.FindChild("BtnBack").gameObject).onClick = _OnBack;
		
		UIEventListener.Get(m_bottomBar.transform.FindChild("BtnPhoto").gameObject).onClick = _OnPhoto;
		UIEventListener.Get(m_bottomBar.transform.FindChild("BtnVideo").gameObject).onClick = _OnVideo;

		// BtnCheat0 and BtnCheat1 get listeners even when cheatFlag hides them.
		for(int i=0; i<m_btnCheats.Length; i++)
		{
			m_btnCheats[i] = m_bottomBar.transform.FindChild("BtnCheat" + i).gameObject;
			UIEventListener.Get(m_btnCheats[i]).onClick = _OnCheat;
			
			if(!cheatFlag)
			{
				m_btnCheats[i].SetActive(false);
			}
		}
		
		Transform gridTF = m_rabbitBar.transform.FindChild("Scroll View").FindChild("Grid");

		// Creates one RabbitInfo per entry in rabbits, matched to BtnRabbit0..n-1, so list
		// position equals the number that _OnSelectRabbit parses from a button name.
		for(int i=0; i<rabbits.Length; i++)
		{
			GameObject rabbitObject = gridTF.FindChild("BtnRabbit" + i).gameObject;

		    m_rabbitBtn.Add(rabbitObject);

			UIEventListener.Get(rabbitObject).onClick = _OnSelectRabbit;

			RabbitInfo info = new RabbitInfo();
			info.lockMark = rabbitObject.transform.FindChild("Lock").gameObject;
			
			m_rabbitList.Add(info);
		}
	}
	
	private void _RabbitInit()
	{
		if (screensLoaded == 1) {
			DataBaseHandler.Instance().InIt ();
		}
		m_baseInfo = DataBaseHandler.Instance().GetBaseInfo("rabbit_unlock");
		
		for(int i=0; i<m_rabbitList.Count; i++)
		{
			// An index counts as locked when CommonFunc.BitInInt reports 0 for it in the stored
			// value; overlays are attached by the same index.
			m_rabbitList[i].isLocked = CommonFunc.BitInInt(m_baseInfo.value, i) == 0;
			m_rabbitList[i].rabbit = rabbits[i];
			m_rabbitList[i].lockMark.SetActive(m_rabbitList[i].isLocked);
		}
	}

	/// <summary>
	/// Updates the in-memory state first, then sets the selection's bit to 1 and writes the whole
	/// value back under the same key, keeping the existing description.
	/// </summary>
	private void _UnlockRabbit()
	{
		m_rabbitList[s_selected].isLocked = false;
		m_rabbitList[s_selected].lockMark.SetActive(false);
		CommonFunc.SetBitInInt(ref m_baseInfo.value, s_selected, 1);
		DataBaseHandler.Instance().UpdateBaseInfo("rabbit_unlock", m_baseInfo.value, m_baseInfo.desc);
	}

	/// <summary>
	/// flag true shows all four bars; false hides them.
	/// </summary>
	private void _HideBars(bool flag)
	{
		m_topBar.SetActive(flag);
		m_bottomBar.SetActive(flag);
		m_tipsBar.SetActive(flag);
		m_rabbitBar.SetActive(flag);

	}
    public UILabel infomations;
	
	private void _OnTurnOver(GameObject obj)
	{
		// Toggles between the front and back camera; m_useFrontal starts false.
		m_useFrontal = !m_useFrontal;
		faceTracking.ChangeCamera(m_useFrontal);
	}
	
	private void _OnBack(GameObject obj)
	{
		Application.LoadLevel("HomePage_Main");
	}

	private void _OnPhoto(GameObject obj)
	{
        // The callback is set before capture, so returning from the filter panel resumes tracking;
        // the editor path captures here, while other platforms hand off to effectControler.
        m_filterPanel.setCallback(_OnFilterBack);
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            StartCoroutine(_ScreenCapture_Win());
        }
        else
        {
            StartCoroutine(effectControler.Screenshot_Mobile());
        }
	}

	private void _OnVideo(GameObject obj)
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            StartCoroutine(VideoIos());
        }
        else
        {
            StartCoroutine(VideoAndroid());
        }
		
	}
    /// <summary>
    /// Depth-first recursion: tags parents, then every descendant when includeChildren is true;
    /// false tags only the root.
    /// </summary>
    public static void SetTag(GameObject parents, string tag, bool includeChildren)
    {
        parents.tag = tag;
        if (!includeChildren)
        {
            return;
        } 

        for (int i = 0; i < parents.transform.childCount; ++i)
        {
            BunnyCamMain.SetTag(parents.transform.GetChild(i).gameObject, tag, includeChildren);
        }
    }

	/// <summary>
	/// Hides the bars and shows the logo, starts recording after 0.5 s, stops after 8 s, waits 1 s,
	/// then restores the bars and opens the library, for about 9.5 s in total.
	/// </summary>
	IEnumerator VideoIos()
	{
        mainPanel.transform.FindChild("RabbitBar").gameObject.SetActive(false);
        mainPanel.transform.FindChild("TopBar").gameObject.SetActive(false);
        mainPanel.transform.FindChild("BottomBar").gameObject.SetActive(false);
        mainPanel.transform.FindChild("Logo").gameObject.SetActive(true);
		RecNow.Initialize();
		yield return new WaitForSeconds(0.5f);
		RecNowInterface.startRecording();
		yield return new WaitForSeconds(8);
		RecNowInterface.stopRecording();

		yield return new WaitForSeconds(1f);
        
		RecNowInterface.showControl(false);
        mainPanel.transform.FindChild("RabbitBar").gameObject.SetActive(true);
        mainPanel.transform.FindChild("TopBar").gameObject.SetActive(true);
        mainPanel.transform.FindChild("BottomBar").gameObject.SetActive(true);
        mainPanel.transform.FindChild("Logo").gameObject.SetActive(false);
		RecNowInterface.showLibraryView();
	}

	/// <summary>
	/// Follows the same timeline as VideoIos through aipai.RecNow, without the initialise call.
	/// </summary>
	IEnumerator VideoAndroid()
	{
		mainPanel.transform.FindChild("RabbitBar").gameObject.SetActive(false);
		mainPanel.transform.FindChild("TopBar").gameObject.SetActive(false);
		mainPanel.transform.FindChild("BottomBar").gameObject.SetActive(false);
		mainPanel.transform.FindChild("Logo").gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
        
		aipai.RecNow.StartRecord();
		yield return new WaitForSeconds(8);
		aipai.RecNow.StopRecord();
		
		yield return new WaitForSeconds(1f);
		aipai.RecNow.HideToolbar();

		mainPanel.transform.FindChild("RabbitBar").gameObject.SetActive(true);
		mainPanel.transform.FindChild("TopBar").gameObject.SetActive(true);
		mainPanel.transform.FindChild("BottomBar").gameObject.SetActive(true);
		mainPanel.transform.FindChild("Logo").gameObject.SetActive(false);
		aipai.RecNow.ShowVideoStore ();
	}

	private void _OnCheat(GameObject obj)
	{
		// The button number comes from its name. BtnCheat0 locks every rabbit and stores 0;
		// BtnCheat1 unlocks every rabbit and stores 1023, whose low ten bits are all set. Any
		// other number leaves flag false and value 0.
		int state = int.Parse(obj.name.Replace("BtnCheat",string.Empty));
		int value = 0;
		bool flag = false;
		
		switch(state)
		{
		case 0:
			flag = true;
			value = 0;
			break;
		case 1:
			flag = false;
			value = 1023;
			break;
		}
		
		foreach(RabbitInfo info in m_rabbitList)
		{
			info.isLocked = flag;
			info.lockMark.SetActive(info.isLocked);
		}		
	
		m_baseInfo.value = value;
		DataBaseHandler.Instance().UpdateBaseInfo("rabbit_unlock", m_baseInfo.value, m_baseInfo.desc);
	}

	private void _OnSelectRabbit(GameObject obj)
	{
		// The old index is kept so a scan cancel can restore it; indices below 5 switch the UI to
		// landscape.
		s_oldSelected = s_selected;
		s_selected = int.Parse(obj.name.Replace("BtnRabbit",string.Empty));

            isLandcapeEmo = (s_selected < 5);
        
		// Swaps overlays only if the new rabbit is unlocked and the old overlay is visible. With
		// no face detected, only the selection changes, and _Update shows it on the next
		// detection.
		if(!m_rabbitList[s_selected].isLocked && m_rabbitList[s_oldSelected].rabbit.activeSelf)
		{
			m_rabbitList[s_oldSelected].rabbit.SetActive(false);			
			m_rabbitList[s_selected].rabbit.SetActive(true);			
			string str = string.Empty;
			// The names for 0 to 8 are only used in the analytics event; any other index logs an
			// empty name.
			switch(s_selected)
			{
			case 0:
				str = "Bomb";
				break;
			case 1:
				str = "Panty";
				break;
			case 2:
				str = "Fire";
				break;
			case 3:
				str = "Characters";
				break;
			case 4:
				str = "Lightning";
				break;
            case 5:
                str = "Qinqin";
                break;
            case 6:
                str = "Huahuzi";
                break;
            case 7:
                str = "Shengdan";
                break;
            case 8:
                str = "Emo";
                break;
			}
			
			Debug.Log("Select event is " + str);
			LogEvent("FaceTracking","Tap Button", "Select Rabbit [" + str + "]",1);
		}
		
		// A locked pick opens the scan panel with both overlays hidden; s_selected stays on the
		// locked index until the scan succeeds or is cancelled.
		if(m_rabbitList[s_selected].isLocked)
		{
			scanPannel.SetActive(true);
			m_rabbitList[s_oldSelected].rabbit.SetActive(false);
			m_rabbitList[s_selected].rabbit.SetActive(false);
		}		
	}

	private void _OnScan(GameObject obj)
	{
		LogEvent("Scan","Tap Button","ScanButton_Scan",2);
		// Passes BunnyCam_Main for both Scan scene arguments before loading the Scan level; the
		// static selection fields carry over.
		Scan.set(Scan.Scene.BunnyCam_Main,Scan.Scene.BunnyCam_Main);
		Application.LoadLevel("Scan");
	}

	private void _OnFilterBack()
	{
		StartTracking();
	}

    IEnumerator _ScreenCapture_Win()
    {
        yield return new WaitForEndOfFrame();
		_HideBars (false);

        yield return new WaitForSeconds(0.2f);

        string savepath = Application.streamingAssetsPath + "/Screenshot.png";
        Application.CaptureScreenshot(savepath);
        yield return new WaitForSeconds(0.2f);
        _HideBars(true);
        WWW www = new WWW("file:///" + savepath);
        while (!www.isDone);

        m_filterPanel.Show(www.texture);
    }
	
	/// <summary>
	/// Writes whether aipai.RecNow reports recording support into the infomations label.
	/// </summary>
	public void CheckRecEnable()
	{
		string content = aipai.RecNow.IsEnable() ? "Yes, enable" : "No, not Support";
		
        infomations.text = content;
	}
	
	public void StartRecRecord()
	{
		int ret = aipai.RecNow.StartRecord();
		// A return of 0 is shown as recording started; any other value is shown as an error code.
		if (ret == 0)
		{
			infomations.text = "Recording Now";
		}
		else
		{
			infomations.text = "Fail to start recording, error code:" + ret;
		}
	}
	
	public void StopRecord()
	{
		aipai.RecNow.StopRecord ();
	}
	
	public void ShowLibrary()
	{
		aipai.RecNow.ShowVideoStore ();
	}
}
