using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // IAPMain.Init also runs in the splash and the main menu, so every entry scene initialises
        // it.
        IAPMain.Init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickStartGame()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
