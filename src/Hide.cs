using UnityEngine;

public class Hide : MonoBehaviour {

    // Use this for initialization
    void Start () {
    
    }
	
	// Update is called once per frame
	void Update () {
    
    }

    /// <summary>
    /// Meant to be called from an animation event to hide the object when its clip ends.
    /// </summary>
    public void AnimationDone()
    {
        gameObject.SetActive(false);
    }
}
