/*
 * Every frame, puts texture_black on the main material of each object in body while isBlack is
 * true, and texture_write otherwise.
 */
using UnityEngine;

public class ChangeTexture : MonoBehaviour {
	Animation anim;
	Vector3 FirstRotation = new Vector3 (0, 0, 0);
	Vector3 FirstPosition=new Vector3(1.190f, 0,-1.456f);
	
	Vector3 SecondRotation = new Vector3 (0, 180, 0);
	Vector3 SecondPosition=new Vector3(-0.208f,0,-0.232f);

	Vector3 FirstFirePosition=new Vector3(-1.461f,-1.249f,-1.533f);
	Vector3 SecondFirePosition=new Vector3(2f,-1.45f,-0.45f);
	Vector3 firstFireRotation=new Vector3(-30,-40,0);
	Vector3 secondFireRotation=new Vector3(-30,0,180);
	public bool isBlack;
	public float time_black;
	public Texture texture_black;
	public float time_write;
	public Texture texture_write;
	public float next;
	public GameObject[] body;
	public bool isChangePath;
	int isOver; 
	void Start () {
		anim=GetComponent<Animation>();
	}
	void Update () {

		// Because the texture is reassigned each frame, toggling isBlack takes effect on the next
		// Update with no other call.
		if (isBlack) {
						
						ChangeTexture_black();
				
						} else {
						ChangeTexture_write();
				
						}





	}
	void ChangeTexture_black()
	{
		for (int i = 0; i < body.Length; i++) {
						// Reading renderer.material gives each object its own material copy, so
						// objects sharing the original material are not changed.
						body [i].renderer.material.mainTexture = texture_black;
				}


	}
	void ChangeTexture_write()
	{
		for (int i = 0; i < body.Length; i++) {
			body [i].renderer.material.mainTexture = texture_write;
				}

	}



}
