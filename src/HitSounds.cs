/*
 * Plays one of three assigned clips at the main camera's position through a one-off audio source
 * that PlayClipAtPoint creates; a camera tagged MainCamera must exist or Camera.main is null.
 */
using UnityEngine;

public class HitSounds : MonoBehaviour
{
    public AudioClip RPunch;
    public AudioClip LPunch;
    public AudioClip RKick;

    // Use this for initialization
    void Start()
    {
       

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RightPunch()
    {
        AudioSource.PlayClipAtPoint(RPunch, Camera.main.transform.position);
    }
    public void LeftPunch()
    {
        AudioSource.PlayClipAtPoint(LPunch, Camera.main.transform.position);
    }

    public void Kick()
    {
        AudioSource.PlayClipAtPoint(RKick, Camera.main.transform.position);
    }


}
