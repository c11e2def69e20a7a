/*
 * Copies SeesawData onto the HingeJoint2D: the low and upper angles become its limits, which apply
 * only when useLimit is set.
 */
using UnityEngine;

public class Seesaw : MonoBehaviour
{
    private HingeJoint2D hj2d;

    void Awake()
    {
        hj2d = GetComponent<HingeJoint2D>();
    }

    public void Set(SeesawData data)
    {
        var limits = new JointAngleLimits2D();
        limits.min = data.lowAngle;
        limits.max = data.upperAngle;
        hj2d.limits = limits;
        hj2d.useLimits = data.useLimit;
    }
}
