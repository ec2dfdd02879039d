/*
 * Each frame, copies Refernce's active state to this object's first child, makes the parent follow
 * Face Pivot's local position and roll while Refernce is active, and turns on only the FlameCube
 * matching the rabbit's current Walk state.
 */
using UnityEngine;

public class IsActive : MonoBehaviour 
{
	[SerializeField]
	GameObject Refernce;

    GameObject FacePivot;

	[SerializeField]
    GameObject[] FlameCube;

    [SerializeField]
    Animator RabbitAnim;

	void Update () 
	{

        AnimatorStateInfo stateInfo = RabbitAnim.GetCurrentAnimatorStateInfo(0);
        
        transform.GetChild(0).gameObject.SetActive(Refernce.activeSelf);
        
        if (FacePivot == null)
        {
            FacePivot = GameObject.Find("Face Pivot");
        }
        else
        {
            if (Refernce.activeSelf)
            {
                transform.parent.localPosition = FacePivot.transform.localPosition;
                transform.parent.localEulerAngles = new Vector3(transform.parent.localEulerAngles.x, transform.parent.localEulerAngles.y, FacePivot.transform.localEulerAngles.z);
            }
        }
        
        for (int i = 0; i < FlameCube.Length; i++)
	     {
            // Index i matches the state name Walk0 followed by i+1, so FlameCube[0] shows during
            // Walk01 and FlameCube[2] during Walk03.
            if (stateInfo.IsName("Walk0" + (i+1).ToString()))
            {
                FlameCube[i].SetActive(true);
            }
            else
            {
                FlameCube[i].SetActive(false);
            }
	     }
	}
}
