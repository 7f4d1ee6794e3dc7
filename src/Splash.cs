/*
 * Initialises IAPMain, then loads MainMenu after 2.5 seconds through Invoke, which finds goNext by
 * its name string.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour {

    // Use this for initialization
    void Start () {
        IAPMain.Init();
        Invoke("goNext", 2.5f);
	}
	
    void goNext()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
