/*
 * A pooled green ball that is given fallVelocity each time it is spawned and stops when it
 * collides with an object tagged Ground.
 */
using UnityEngine;

public class GreenBall : MonoBehaviour {

    public Vector2 fallVelocity;
    private Rigidbody2D rb2d;

    void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// The pool calls this on every spawn, so a reused ball starts falling again.
    /// </summary>
    void OnSpawned()
    {
        rb2d.velocity = fallVelocity;
    }

    void Update ()
    {
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Ground"))
        {
            rb2d.velocity = Vector2.zero;
        }
    }
}
