/*
 * Level-select screen: it lights every unlocked level, scrolls the list to the newest unlocked
 * one, and starts a chosen level by storing it in GameManager before loading the level scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelScene : MonoBehaviour {

	public RectTransform[] levels;
	public RectTransform scrollContent;
	// Use this for initialization
	void Start () {
		for(int i=0; i < levels.Length; i++) {
			if(i + 1 <= GameManager.instance.LevelProgress ) {
				Transform bright = levels [i].Find ("bright");
				if (bright != null) {
					bright.gameObject.SetActive (true);
				}
				if (i + 1 == GameManager.instance.LevelProgress) {
					RectTransform target = levels [i];
					float targetPositionY = target.anchoredPosition.y;
					float divHeight = 568f;
					// Levels above 568 pull the content down by the difference, capped at -2272; a
					// level at y 1000 gives a content y of -432.
					if (targetPositionY > divHeight) {
						float offsetY = divHeight - targetPositionY;
						if (offsetY < -2272f) {
							offsetY = -2272f;
						}
						Vector2 contentPosition = scrollContent.anchoredPosition;
						contentPosition.y = offsetY;
						scrollContent.anchoredPosition = contentPosition;
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClickBack()
	{
		SceneManager.LoadScene("MainMenu");
	}

	public void OnClickLevel(int level)
	{
		GameManager.instance.SelectLevel = level;
		SceneManager.LoadScene("LevelScene");
		string levelString = "Level" + GameManager.instance.SelectLevel;
		TDGAMission.OnBegin (levelString);
	}
}
