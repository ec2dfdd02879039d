/*
 * Logs every object entering this trigger and fires RabbitAnimator's IsHit trigger when that
 * object is tagged Rabbit; Start turns off gravity on SourceTrigger's rigidbody.
 */
using UnityEngine;

public class FlameHitTest : MonoBehaviour {

	[SerializeField]
	BoxCollider SourceTrigger;
	[SerializeField]
	BoxCollider RabbitTrigger;


    [SerializeField]
    private Animator RabbitAnimator;

	void Start ()
	{
        SourceTrigger.gameObject.rigidbody.useGravity = false;
	}
	


	void Update () 
	{
        
    }

    void OnTriggerEnter(Collider other) 
	{
		Debug.Log("Collider Hit");

		if (other.tag == "Rabbit") {
			Debug.Log("Rabbit Hit");
            RabbitAnimator.SetTrigger("IsHit");
            }
	}
}
