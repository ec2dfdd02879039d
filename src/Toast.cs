/*
 * Shows a temporary popup message: Message loads the Toast prefab from Resources once, caches it
 * in a static field and instantiates it, and Go parents the copy, sets its label and starts
 * DoToast, which scales it in, holds, scales it out, reactivates objects hidden through
 * AddToHideList and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Toast : MonoBehaviour
{
    private static GameObject     toastPrefab;

    private List<GameObject>      hideList = new List<GameObject>();


	private void Start ()
    {

	}


    public static Toast Message(GameObject parent, string message, float time)
    {
        ValidatePrefab();

        // If Resources holds no Toast prefab the error is logged and callers get null, so they
        // must check.
        if (toastPrefab == null)
        {
            return null;
        }

        var go = Instantiate(toastPrefab) as GameObject;
        var toast = go.GetComponent<Toast>();

        toast.Go( parent, message, time );

        return toast;
    }

    public void AddToHideList( GameObject ob )
    {
        hideList.Add( ob );
        ob.SetActive( false );
    }

    private void UnhideHideList()
    {
        foreach ( GameObject ob in hideList )
        {
            ob.SetActive( true );
        }
    }

    private  IEnumerator DoToast( float time )
    {
        var tween = gameObject.GetComponent<TweenScale>();

        tween.from.Set(0,0,0);
        tween.to.Set(1,1,1);
        tween.style = UITweener.Style.Once;
        tween.duration = 0.5f;
        tween.PlayForward();

        // Waits the display time plus the 0.5 s scale-in, so with time 2 the popup is full size
        // for about 2 s and starts shrinking 2.5 s after the start, taking 0.5 s more.
        yield return new WaitForSeconds( time + tween.duration );

        tween.PlayReverse();

        yield return new WaitForSeconds(tween.duration);      

        UnhideHideList();

        Destroy( gameObject );
    }

    public void Go( GameObject parent, string message, float time )
    {
        gameObject.transform.parent = parent.transform;

        var label = gameObject.GetComponentInChildren<UILabel>();
        label.text = message;

        StartCoroutine( "DoToast", time );
    }
	
	private void Update ()
    {	
	}


    private static void ValidatePrefab()
    {
        if (toastPrefab != null)
            return;

        toastPrefab = Resources.Load("Toast") as GameObject;
        
        if (toastPrefab == null)
        {
            Debug.LogError("Failed to find Toast prefab");
        }
    }
}
