/*
 * Obstacle behaviour that registers its colliders with GameManager on Start. When a joint breaks,
 * it disables its colliders and hides itself. Subclasses can use the OnFixedUpdate hook.
 */
using UnityEngine;

public class Zhangaiwu : c2d_GameObj
{
    protected float force;
    protected float fixedForce;
    public float breakForce;
    void Start()
    {
        SetToC2dInGame();
    }
    protected virtual void OnJointBreak2D(Joint2D brokenJoint)
    {
        Joint2D joint = GetComponent<Joint2D>();
        // Distance from zero is the magnitude of the reaction force on the first Joint2D found.
        force = Vector2.Distance(Vector2.zero, joint.reactionForce);
        foreach (var c2d in _dynamicColliderList)
        {
            c2d.enabled = false;
        }
        gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        OnFixedUpdate();
    }
    protected virtual void OnFixedUpdate()
    {
    }

    /// <summary>
    /// Draws the joint's reaction force as a ray from the object only when the force is not zero.
    /// </summary>
    public void DrawForce()
    {
        Joint2D joint = GetComponent<Joint2D>();
        if (joint)
        {
            force = Vector2.Distance(Vector2.zero, joint.reactionForce);
            if (force != 0)
            {
                Gizmos.DrawRay(transform.position, joint.reactionForce);
            }
        }

    }
    private void OnDrawGizmos()
    {

    }
    void Update()
    {

    }
}
