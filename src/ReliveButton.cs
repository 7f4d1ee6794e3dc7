/*
 * Caches its audio source and parent GameOver on Start; UpdateReliveNum plays that sound through
 * AudioManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReliveButton : MonoBehaviour {

    private GameOver go;
    private AudioSource asrc;

	// Use this for initialization
	void Start () {
        asrc = GetComponent<AudioSource>();
        go = GetComponentInParent<GameOver>();
	}
	
    public void UpdateReliveNum(int num)
    {
        AudioManager.Instance.Play(asrc);
    }
}
