/*
 * Pause panel: game time is frozen while it is enabled. Continue hides it, which unfreezes time,
 * while Main Menu and Replay discard saved board progress before loading a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GamePause : MonoBehaviour {

    // Use this for initialization
    void OnEnable ()
    {
        Time.timeScale = 0;
    }

    void OnDisable()
    {
        Time.timeScale = 1;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnMainMenu()
    {
        // Zeroing the saved row makes BlockManager start a fresh board next time.
        PlayerPrefs.SetInt("ProgressRow", 0);
        SceneManager.LoadScene("MainMenu");
        TDGAMission.OnCompleted("playgame");
    }

    public void OnReplay()
    {
        TDGAMission.OnCompleted("playgame");
        PlayerPrefs.SetInt("ProgressRow", 0);
        SceneManager.LoadScene("Game");
        TDGAMission.OnBegin("playgame");
    }

    public void OnContinue()
    {
        gameObject.SetActive(false);
    }
}
