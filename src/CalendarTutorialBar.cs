/*
 * A sprite four screens wide that is parked just off the right edge and slides left by exactly one
 * screen width once MoveBar is called. Update moves it at m_speed each frame and then snaps it to
 * the target.
 */
using UnityEngine;

public class CalendarTutorialBar : MonoBehaviour 
{
	private int m_width = 0;
	private bool m_moveFlag = false;
	private float m_beginX = 0;
	private float m_speed = 3000f;

	public void MoveBar(GameObject obj)
	{
		m_moveFlag = true;
		m_beginX = gameObject.transform.localPosition.x;
	}

	// Use this for initialization
	void Start () 
	{
        	_Adaptive ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_moveFlag) 
		{
			Vector3 position = gameObject.transform.localPosition;
			
			float distance = m_speed * Time.deltaTime;
			
			position.x -= distance;
			
			gameObject.transform.localPosition = position;
			
			// Stops once it has moved m_width from where MoveBar started and snaps to exactly one
			// screen width left, so a large frame step cannot overshoot.
			if ( (m_beginX - gameObject.transform.localPosition.x) >= m_width)
			{
				position.x = m_beginX - m_width;
				
				gameObject.transform.localPosition = position;
				
				m_moveFlag = false;
			}
		}
	}
	
	// Private Function
	private void _Adaptive()
	{
		Vector2 rootSize = ScreenAdaptive.GetRootSize ();
		UISprite sprite = GetComponent<UISprite> ();
		sprite.width = (int)rootSize.x * 4;
		sprite.height = (int)rootSize.y;
		m_width = (int)rootSize.x;
		Vector3 position = transform.localPosition;
		// Puts the sprite's left edge at the right screen edge; e.g. at 750 wide the centre is 375
		// + 1500 = 1875, and one move brings the left edge to -375, the left screen edge.
		position.x = rootSize.x / 2 + sprite.width / 2f;
		transform.localPosition = position;
	}

	private void _OnLastTutorial(GameObject obj)
	{
		Application.LoadLevel ("Calendar_Main");
	}
}
