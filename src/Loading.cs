using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("wait");
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// Two seconds of scaled time, so with Time.timeScale at zero MainScene never loads.
    /// </summary>
    IEnumerator wait()
    {
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene("MainScene");
    }
}
