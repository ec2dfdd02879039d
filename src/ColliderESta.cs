/*
 * Enables targetCollider while an object tagged FireFlame is inside this trigger and disables it
 * when one leaves; the two public methods set the same flag directly.
 */
using UnityEngine;

public class ColliderESta : MonoBehaviour {
    
    [SerializeField]
    private BoxCollider     targetCollider;

    void Start ()
    {
	}
	
	void Update ()
    {
	}
    public void SetTargetActive()
    {    
        targetCollider.enabled = true;
    }
    public void SetTargetDisactive()
    {
        targetCollider.enabled = false;
    }

    void OnTriggerEnter(Collider other) 
	{
		if (other.tag == "FireFlame") {
            targetCollider.enabled = true;
		}
	}

    void OnTriggerExit(Collider other) 
    {
        if (other.tag == "FireFlame")
        {
            targetCollider.enabled = false;
        }
    }
}
