/*
 * When a collider tagged Ball enters this block's trigger, it plays the block's sound and asks the
 * block manager to remove the block, passing the wave stored in CurrWave.
 */
using UnityEngine;

public class StarBlock : MonoBehaviour
{
    public int CurrWave { get; set;}

    private AudioSource audio;
    // Use this for initialization
    void Start () {
        audio = GetComponent<AudioSource>();
	}
	
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.CompareTag("Ball"))
        {
            AudioManager.Instance.Play(audio);
            GameManager.instance.blockManager.RemoveStarBlock(transform, CurrWave);
        }
    }
}
