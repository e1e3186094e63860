/*
 * Drives the main menu: it resets volume and time scale on start, loads the level select scene,
 * and sends exit through a rate prompt or an exit confirmation depending on a saved "rate" flag.
 * The static sound flag, the listener volume and the two sound icons are switched together.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MainMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Each menu load forces sound on, undoing an earlier mute, but the on and off icons are
        // not reset here.
        sound = true;
        AudioListener.volume = 1.0f;
        // Time scale is global and survives scene loads, so a zero set elsewhere would otherwise
        // freeze this menu.
        Time.timeScale = 1.0f;
        
        ConsoliAds.Instance.initialize(true);
    }


    public GameObject RateUsPanel;
    public GameObject ExitPanel;
    public GameObject BonusPanel;
    // Update is called once per frame
    void Update()
    {
        

    }

    



    public void prePlay()
    {
       
        BonusPanel.SetActive(true);

        
    }

    public GameObject soundOn;
    public GameObject soundOff;

    static public bool sound = true;

    public void Play()
    {
        SceneManager.LoadScene("LevelSelect");
    }

    public void Exit()
    {
        RateUs();
    }

    public void RateUs()
    {
        // A missing key reads as 0, so the rate panel shows until Rate Now has been chosen once.
        if (PlayerPrefs.GetInt("rate")==0)
        {
            RateUsPanel.SetActive(true);
        }
        else
        {
            ExitPanel.SetActive(true);
        }
    }
    public void RateNow()
    {
        RateUsPanel.SetActive(false);

        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.robot.wolf");
        // With the flag at 1, later exits go straight to the exit confirmation.
        PlayerPrefs.SetInt("rate", 1);

    }
    public void RateLater()
    {
       
        RateUsPanel.SetActive(false);
        ExitPanel.SetActive(true);
    }

    public void ExitYes()
    {
        ExitPanel.SetActive(false);

        Application.Quit();



    }
    public void ExitNo()
    {
        ExitPanel.SetActive(false);
    }

    public void WatchVideo()
    {
        
    }

    public void SoundToggle()
    {
        // AudioListener volume is global, so muting here silences every scene until toggled back.
        if (sound)
        {
            print("Off");
            AudioListener.volume = 0.0f;
            soundOff.SetActive(true);
            soundOn.SetActive(false);
            sound = false;

        }
        else
        {
            
            print("On");
            AudioListener.volume = 1.0f;
            soundOff.SetActive(false);
            soundOn.SetActive(true);
            sound = true;
        }


    }
}
