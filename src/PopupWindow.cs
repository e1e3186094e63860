/*
 * Holds the gameplay panels and goal counters; PlayerSettings turns on the first active
 * third-person motor it finds, and levelSuccess swaps the main panel for the level-complete panel.
 */
using Invector.CharacterController;
using UnityEngine;

public class PopupWindow : MonoBehaviour
{
    public GameObject MainPanel;
    public GameObject InstructionPanel;
    public GameObject LevelCompletePanel;
    public int taskEnemyCountIndex, carsToBeDestroyedIndex, taskEnemyCheckPointIndex;

    public void PlayerSettings()
    {
        vThirdPersonMotor controller = FindObjectOfType(typeof(vThirdPersonMotor)) as vThirdPersonMotor;
        controller.enabled = true;
    }

    public void levelSuccess()
    {
        MainPanel.SetActive(false);
        LevelCompletePanel.SetActive(true);
    }
}
