/*
 * Result panel for level play: while it is enabled Time.timeScale is 0, and disabling it sets 1
 * again. GameSuccess or GameFailed shows the panel with its success or its failed child and
 * reports the level to analytics; the two buttons load the Levels scene or LevelScene again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Result panel of a level: shows a win or a loss, with time stopped while it is shown.
/// </summary>
public class GameOverForLevel : MonoBehaviour
{
    public GameObject successObj;
    public GameObject failedObj;

    void OnEnable()
    {
        Time.timeScale = 0;
    }

    void OnDisable()
    {
        Time.timeScale = 1;
    }

    public void GameSuccess()
    {
        Show(true);
        int next = GameManager.instance.SelectLevel + 1;
        // Progress only rises: beating level 3 with progress 7 gives next 4 and leaves 7.
        if (next > GameManager.instance.LevelProgress)
        {
            GameManager.instance.LevelProgress = next;
        }
        TDGAMission.OnCompleted("Level" + GameManager.instance.SelectLevel);
    }

    public void GameFailed()
    {
        Show(false);
        TDGAMission.OnFailed("Level" + GameManager.instance.SelectLevel, "GameFailed");
    }

    private void Show(bool success)
    {
        gameObject.SetActive(true);
        successObj.SetActive(success);
        failedObj.SetActive(!success);
    }

    public void OnMainMenu()
    {
        SceneManager.LoadScene("Levels");
    }

    public void OnReplay()
    {
        SceneManager.LoadScene("LevelScene");
        TDGAMission.OnBegin("Level" + GameManager.instance.SelectLevel);
    }
}
