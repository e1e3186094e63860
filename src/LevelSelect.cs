/*
 * Stores the chosen level under CurrentLevel, then asks for the GamePlay scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelect : MonoBehaviour
{
    public void SelectLevel(int level)
    {
        PlayerPrefs.SetInt("CurrentLevel", level);
        SceneManager.LoadScene("GamePlay");
    }
}
