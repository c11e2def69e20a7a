/*
 * Pushes a 2D physics body to its local right on demand and finds a child sprite transform on
 * Awake.
 */
using UnityEngine;

public class BlockTest : MonoBehaviour
{

    private Rigidbody2D r2d;
    public Transform point;

    private void Awake()
    {
        r2d = this.GetComponent<Rigidbody2D>();
        // Replaces any Inspector value, and is null if no child has this name.
        point = transform.Find("New Sprite");
    }

    public void push()
    {
        r2d.AddRelativeForce(Vector3.right * 500f);

    }
}
