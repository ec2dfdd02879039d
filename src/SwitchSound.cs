/*
 * Alternates an AudioSource between a clip from Resources/Sound and its _option2 variant on each
 * call; OnSelectivePlayCustom does the same for a given name and shares the one toggle.
 */
using UnityEngine;

public class SwitchSound : MonoBehaviour
{
    
    public string AudioName;

    [SerializeField]
    private AudioSource audioPlayer;

    [SerializeField]
    private AudioClip option1;

    [SerializeField]
    private AudioClip option2;

    [SerializeField]
    private bool selective;

    // Use this for initialization
    void Start()
    {
        audioPlayer = GetComponent<AudioSource>();        

        option1 = (AudioClip)Resources.Load("Sound/" + AudioName);
        option2 = (AudioClip)Resources.Load("Sound/" + AudioName + "_option2");         

    }

    public void OnSelectivePlay()
    {
        audioPlayer.Pause();                
        // With selective starting false, the first call plays option1, the next option2, and so
        // on; the custom call flips the same flag.
        selective = !selective;
        audioPlayer.clip = selective ? option1 : option2;        
        audioPlayer.Play();

    }

    public void OnSelectivePlayCustom(string name)
    {
        audioPlayer.Pause();
        AudioClip op1 = (AudioClip)Resources.Load("Sound/" + name);
        AudioClip op2 = (AudioClip)Resources.Load("Sound/" + name + "_option2");

        selective = !selective;
        audioPlayer.clip = selective ? op1 : op2;
        audioPlayer.Play();        

    }
    
}
