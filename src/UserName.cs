using UnityEngine;

public class UserName : MonoBehaviour {
	private Database.BaseInfo m_baseInfo;
	private string Name;

	// Use this for initialization
	void Start ()
    {
        DataBaseHandler.Instance().InIt();
		m_baseInfo = DataBaseHandler.Instance().GetBaseInfo("name");
		Name = m_baseInfo.desc;

        gameObject.GetComponent<UILabel>().text = Name;
	}
	
	// Update is called once per frame
	void Update ()
    {
    
    }
}
