/*
 * Builds a spring between this body and a child named move, which can only slide along y. Set then
 * applies a SpringItem's distance and hardness.
 */
using UnityEngine;

public class Item_spring : MonoBehaviour
{
    public Rigidbody2D BaseR2d;
    public Rigidbody2D MoveR2d;
    public SpringJoint2D sj2d;

    // Use this for initialization
    void Awake()
    {
        BaseR2d = GetComponent<Rigidbody2D>();

        MoveR2d = transform.Find("move").GetComponent<Rigidbody2D>();
        MoveR2d.bodyType = RigidbodyType2D.Dynamic;
        // The child has no gravity and cannot slide in x or rotate, so only the spring moves it.
        MoveR2d.gravityScale = 0;
        MoveR2d.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;

        sj2d = GetComponent<SpringJoint2D>();
        if (!sj2d)
        {
            sj2d = gameObject.AddComponent<SpringJoint2D>();
        }

        sj2d.connectedBody = MoveR2d;
        sj2d.autoConfigureDistance = true;
        // A damping ratio of 1 makes the spring settle without bouncing.
        sj2d.dampingRatio = 1;
        sj2d.frequency = 1;
    }

    /// <summary>
    /// distance_sp becomes the child's local y, and hardness becomes the spring frequency; a higher
    /// frequency pulls the child back faster.
    /// </summary>
    public void Set(SpringItem data)
    {
        MoveR2d.transform.localPosition = new Vector3(MoveR2d.transform.localPosition.x, data.distance_sp, MoveR2d.transform.localPosition.z);
        sj2d.frequency = data.hardness;
    }
}
