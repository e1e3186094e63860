/*
 * Counts entries into CheckPoint-tagged triggers, both locally and on the scene's GamePlay, and
 * saves the local count under checkCount on every trigger entry.
 */
using UnityEngine;

public class PlayerCollisionCheck : MonoBehaviour
{
    GamePlay gPlay;

    public int checkpointCounter;
	// Use this for initialization
	void Start ()
    {
        gPlay = FindObjectOfType(typeof(GamePlay)) as GamePlay;

      
	}
	
	// Update is called once per frame
	void Update ()
    {
      

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "CheckPoint")
        {
            checkpointCounter++;
            gPlay.checkPointCount++;
        }
       PlayerPrefs.SetInt("checkCount", checkpointCounter);
    }
}
