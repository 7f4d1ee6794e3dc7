using UnityEngine;
using PathologicalGames;

/// <summary>
/// Returns this object to the "Pool" spawn pool after showTime seconds. The timer restarts on each
/// enable.
/// </summary>
public class DestoryDelay : MonoBehaviour {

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
            PoolManager.Pools["Pool"].Despawn(transform);
        }
    }
}
