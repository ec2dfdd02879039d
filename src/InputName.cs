/*
 * On every frame, copies the text of an input field into a label, cut to its first 10 characters.
 */
using UnityEngine;

public class InputName : MonoBehaviour {

	public UILabel nameLabel;

	public UIInput tempInput;

	private string inputName= string.Empty;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		inputName = tempInput.value;
		int length = inputName.Length;
		// Clamping the length first keeps Substring in range for text shorter than 10 characters.
		if(length > 10)
			length = 10;
		nameLabel.text = inputName.Substring(0, length);
	}
}
