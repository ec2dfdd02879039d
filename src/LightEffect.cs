using UnityEngine;

public class LightEffect : MonoBehaviour {
	[SerializeField]
	private Animator LightingController;

	public bool isFlashing;
	
	// Update is called once per frame
	void Update () 
	{
		// The object's active state and the animator's "IsFlashing" bool both follow isFlashing
		// every frame.
		LightingController.gameObject.SetActive(isFlashing);
		LightingController.SetBool("IsFlashing",isFlashing);
	}
}
