/*
 * Shop screen that shows a coupon image; tapping the image opens a link. On start it hides the
 * image, makes sure the image cache directory exists, reads the cached update date, image URL and
 * link from the database, tries to show the cached image, and then downloads an XML config.
 * Changed non-empty values from that config are stored, and the image is loaded from its cache
 * file or downloaded and cached. Failed downloads show a mask with a tip and, for the image, hide
 * the coupon. Escape or the back button returns to the home scene.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;

public class MallMain : ScreenBase {
	/// <summary>
	/// These mirror the shop info rows "updateData", "imgurl" and "gotolink".
	/// </summary>
	private string dbLastUpdateDate=string.Empty;
	private string dbImgUrl=string.Empty;
	private string dbGotoLink=string.Empty;
	/// <summary>
	/// Image cache directory under persistentDataPath, set in _Start.
	/// </summary>
	private string strPath=string.Empty;
	public UIButton BackButton;
	public UITexture ShoppingCart;

	public GameObject maskObj;
	public UILabel lbTips;
	public void onClickGotoWeb(){
	}
	public string strURL = "http://www.shopconfig.example/config/demoxml-1.xml";
	public override void _Start()
	{
		base._Start ();
		BackButton.onClick.Add(new EventDelegate(()=>{
			Application.LoadLevel("HomePage_Main");
		}));

		UIButton btn = ShoppingCart.GetComponent<UIButton>();
		if(btn!=null){
			Debug.Log("btn not null");
			// A tap does nothing until a non-empty link is known, either from the database or from
			// the XML.
			btn.onClick.Add(new EventDelegate(()=>{
				Debug.Log("click button");
				if(dbGotoLink!=string.Empty&&dbGotoLink.Length>0){
					LogEvent("Shopping","Tap Button","Tap Coupon",1);
					Application.OpenURL(dbGotoLink);

				}
			}));
		}
		// Stays hidden until LoadLocalImage or DownloadImage succeeds, since both re-show it.
		ShoppingCart.gameObject.SetActive(false);
		strPath = Application.persistentDataPath +"/ImageCache/";
		if (!System.IO.Directory.Exists(strPath)) {
			System.IO.Directory.CreateDirectory(strPath);
		}
		dbLastUpdateDate = DataBaseHandler.Instance().GetShopInfo("updateData").value;
		dbImgUrl = DataBaseHandler.Instance().GetShopInfo("imgurl").value;
		// With no cached URL, no cache lookup is tried before the XML arrives.
		if(dbImgUrl!=string.Empty){
			LoadLocalImage(dbImgUrl, ShoppingCart);
		}
		dbGotoLink = DataBaseHandler.Instance().GetShopInfo("gotolink").value;
		StartCoroutine(downloadXML(strURL));
		LogScreen("Shopping");
	}

	public override void _Update()
	{
		base._Update ();

		if(Input.GetKey(KeyCode.Escape))
		{
			Application.LoadLevel("HomePage_Main");
		}
	}
	private IEnumerator downloadXML(string url){
		WWW www = new WWW(url);
		yield return www;
		// On failure the mask and tip are shown, and the coupon's visibility is left as it was.
		if(string.IsNullOrEmpty(www.error)&& www.isDone){
			string xmlBody = www.text;
			Debug.Log("XML:"+xmlBody);
			www.Dispose();
			loadImgFromXML(xmlBody);

		}else{
			maskObj.SetActive(true);
			lbTips.text="获取数据失败，请检查网络!";
		}
	}
	public void loadImgFromXML(string xmlBody){
		Debug.Log("XMl has been download,begin loading xml");
		XmlDocument xml = new XmlDocument();
		// A null resolver stops the parser from fetching external resources that the document
		// refers to.
		xml.XmlResolver = null;
		xml.LoadXml(xmlBody);
		
		// Only the first node of each path is used; a missing node leaves its value empty.
		XmlNodeList xmlList_update = xml.SelectNodes ("/CouponSections/updateDate");
		XmlNodeList xmlList_imgurl = xml.SelectNodes ("/CouponSections/item/imgurl");
		XmlNodeList xmlList_gotolink = xml.SelectNodes ("/CouponSections/item/gotolink");
		string str_updateData=string.Empty;
		if(xmlList_update!=null&&xmlList_update.Count>0){
			str_updateData = xmlList_update[0].InnerText;
		}
		string str_imgurl = string.Empty;
		if(xmlList_imgurl!=null&&xmlList_imgurl.Count>0){
			str_imgurl = xmlList_imgurl[0].InnerText;
		}
		string str_gotolink = string.Empty;
		if(xmlList_gotolink!=null&&xmlList_gotolink.Count>0){
			str_gotolink= xmlList_gotolink[0].InnerText;
		}
		// A value is stored only when it is non-empty and differs from the cached one, so an empty
		// field never erases a stored value.
		if(str_updateData!=string.Empty&&dbLastUpdateDate!=str_updateData){
			dbLastUpdateDate=str_updateData;
			DataBaseHandler.Instance().UpdateShopInfo("updateData",str_updateData);
		}
		if(str_imgurl!=string.Empty&&dbImgUrl!=str_imgurl){
			DataBaseHandler.Instance().UpdateShopInfo("imgurl", str_imgurl);
			dbImgUrl=str_imgurl;
		}
		if(str_gotolink!=string.Empty&&dbGotoLink!=str_gotolink){
			DataBaseHandler.Instance().UpdateShopInfo("gotolink", str_gotolink);
			dbGotoLink=str_gotolink;
		}
		// The stored URL is used, so a reply without one keeps the cached image. Cache files are
		// named by the URL string's hash code, matching LoadLocalImage and DownloadImage.
		string loadPath =strPath + dbImgUrl.GetHashCode();
		bool loadFailed =true;
		if(System.IO.File.Exists(loadPath)){
			loadFailed = !LoadLocalImage(dbImgUrl,ShoppingCart);
		}
		if(loadFailed){
			StartCoroutine(DownloadImage(dbImgUrl,ShoppingCart));
		}
	}
	private IEnumerator DownloadImage(string url, UITexture texture) {
		Debug.Log("downloading new image:"+strPath + url.GetHashCode());
		WWW www = new WWW (url);
		yield return www;
		if (string.IsNullOrEmpty (www.error) && www.isDone) {
			Texture2D image = www.texture;
			// Saved as PNG under the URL's hash code, so LoadLocalImage finds it on the next
			// start.
			byte[] pngData = image.EncodeToPNG ();
			File.WriteAllBytes (strPath + url.GetHashCode (), pngData);
			texture.mainTexture = image;
			ShoppingCart.gameObject.SetActive(true);
			maskObj.SetActive(false);
		} else {
			maskObj.SetActive(true);
			lbTips.text = "获取数据失败，请检查网络!";
			ShoppingCart.gameObject.SetActive(false);
		}

	}
	/// <summary>
	/// Loads the cached file for a URL into the texture; returns false when the file is missing,
	/// reading it throws or it holds no image.
	/// </summary>
	private bool LoadLocalImage(string url, UITexture texture){
		bool result = false;

		string path = strPath + url.GetHashCode();
		Debug.Log("start loading local image:"+path);
		if ( File.Exists(path) ) {
			try{
				FileStream fileStream=new FileStream(path,FileMode.Open,FileAccess.Read);
				byte[] imageBytes=new byte[fileStream.Length];  
				fileStream.Read(imageBytes,0,imageBytes.Length);  
				fileStream.Seek(0, SeekOrigin.Begin);  
				// LoadImage resizes the texture to the decoded image, so these starting dimensions
				// do not set the final size.
				Texture2D newImage = new Texture2D(Screen.width, Screen.height-50);
				bool decoded = newImage.LoadImage(imageBytes);
				fileStream.Close();  
				fileStream.Dispose();  
				// A false result here makes loadImgFromXML download the image again.
				if (!decoded)
					return false;
				texture.mainTexture = newImage;
				ShoppingCart.gameObject.SetActive(true);
				maskObj.SetActive(false);
				Debug.Log(" loading local image Success:");
				result = true;
			}
			catch{
				// Any exception while reading or decoding becomes a false result instead of
				// propagating.
				result = false;
			}
		} else {
			Debug.Log("no exists file  on local "+path);
			result = false;
		}
		
		return result;
	}
}
