/*
 * Holds the swinging line's child Rigidbody2D and its line/point anchor; push applies a force
 * along that body's local right axis.
 */
using UnityEngine;

public class LineForHang : MonoBehaviour
{
    Rigidbody2D r2d;
    public Transform point;
    void Awake()
    {
        r2d = GetComponentInChildren<Rigidbody2D>();
        point = transform.Find("line/point");
    }

    public void push(float force)
    {
        r2d.AddRelativeForce(Vector3.right * force);
    }
}
