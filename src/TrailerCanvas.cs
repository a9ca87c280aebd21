/*
 * Exposes two sound triggers: one forwards to the first DemoRestart found in the scene, and the
 * other plays this object's AudioSource.
 */
using UnityEngine;

public class TrailerCanvas : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayConfirm()
    {
        FindObjectOfType<DemoRestart>().PlayConfirm();
    }
    public void PlayPop()
    {
        GetComponent<AudioSource>().Play();
    }
}
