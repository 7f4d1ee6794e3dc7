/*
 * Pause panel: enabling it freezes game time and disabling it restores normal speed, so OnContinue
 * resumes play just by hiding the panel; the menu and replay buttons report the level mission as
 * failed through TDGAMission before leaving.
 */
using UnityEngine;

public class GamePauseLevel : MonoBehaviour {

	// Update is called once per frame
	void Update () {
       
	}

    void OnEnable()
    {
       
        Time.timeScale = 0;
    }

    void OnDisable() 
    {
        
        Time.timeScale = 1;
    }

    public void OnMainMenu()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Levels");
        string missionId = "Level" + GameManager.instance.SelectLevel;
        TDGAMission.OnFailed(missionId,"PauseMainMenu");
    }

    public void OnReplay()
    {
        string missionId = "Level" + GameManager.instance.SelectLevel;
        TDGAMission.OnFailed(missionId,"PauseReplay");

        UnityEngine.SceneManagement.SceneManager.LoadScene("LevelScene");
        TDGAMission.OnBegin(missionId);
    }

    public void OnContinue()
    {
        gameObject.SetActive(false);

    }
}
