/*
 * Drives a level: on start it reads the saved level number, shows only that level's camera marker
 * and moves the preview camera onto it, with the main panel hidden. LevelStart then hides the
 * preview and instructions, shows the main panel and calls the popup's player setup. Each frame,
 * Update copies the popup's targets and the current counters into the UI texts. It reports success
 * once every counter reaches its target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class GamePlay : MonoBehaviour
{
    public GameObject[] CameraPosition;
    public GameObject BeforeViewCamera;
    /// <summary>
    /// One-based: level 3 selects CameraPosition[2].
    /// </summary>
    private int level;
    PopupWindow Pops;
    /// <summary>
    /// Counters raised by other scripts. PlayerRampage adds 10 to checkPointCount per hydrant and 1
    /// to carDestroy per vehicle.
    /// </summary>
    public int enemyDeadCount, checkPointCount, carDestroy;
    public bool EnemyActivate;

    public Text totalKilling, CurrentKilled, totalcars, currentCars, totalscore, currentScore;

    void Awake()
    {
        Pops = FindObjectOfType(typeof(PopupWindow)) as PopupWindow;

    }

    // Start is called before the first frame update
    void Start()
    {
        level =  PlayerPrefs.GetInt("CurrentLevel");

        Pops.MainPanel.SetActive(false);

        for (int i = 0; i < CameraPosition.Length; i++)
        {
            CameraPosition[i].SetActive(false);
        }
        // CurrentLevel must lie between 1 and CameraPosition.Length, or this index throws.
        CameraPosition[level-1].SetActive(true);
        BeforeViewCamera.SetActive(true);
        BeforeViewCamera.GetComponent<Camera>().enabled = true;
        BeforeViewCamera.transform.position = CameraPosition[level - 1].transform.position;
        BeforeViewCamera.transform.rotation = CameraPosition[level - 1].transform.rotation;

    }

    public void LevelStart()
    {
        EnemyActivate = true;
        Pops.InstructionPanel.SetActive(false);
        BeforeViewCamera.SetActive(false);
        Pops.MainPanel.SetActive(true);
        Pops.PlayerSettings();
    }




    // Update is called once per frame
    void Update()
    {
        totalKilling.text = Pops.taskEnemyCountIndex.ToString();
        CurrentKilled.text = enemyDeadCount.ToString();
        totalcars.text = Pops.carsToBeDestroyedIndex.ToString();
        currentCars.text = carDestroy.ToString();
        totalscore.text = Pops.taskEnemyCheckPointIndex.ToString();
        currentScore.text = checkPointCount.ToString();

        // With targets 5 kills, 30 checkpoint points and 2 cars, counts of 5, 30 and 2 pass.
        // levelSuccess is called on every frame while all three hold.
        if(enemyDeadCount >= Pops.taskEnemyCountIndex  && checkPointCount >= Pops.taskEnemyCheckPointIndex && carDestroy>= Pops.carsToBeDestroyedIndex)
        {
            Pops.levelSuccess();
        }
    }
}
