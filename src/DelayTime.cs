using UnityEngine;

/// <summary>
/// Hides its own GameObject after showTime seconds. The timer restarts each time the object is
/// enabled.
/// </summary>
public class DelayTime : MonoBehaviour {
    float timer;
    public float showTime = 1.0f;

    // Use this for initialization
    void OnEnable()
    {
        timer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > showTime)
        {
            gameObject.SetActive(false);
        }
    }
}
