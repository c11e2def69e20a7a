/*
 * Pins a body with a HingeJoint2D that cannot turn, and breaks it into debris when the smoothed
 * reaction force on the joint exceeds breakForce.
 */
using UnityEngine;

public class Ice_ForceBreak : Zhangaiwu
{
    private Joint2D j2d;

    protected override void Awake()
    {
        base.Awake();
        if (!gameObject.GetComponent<Rigidbody2D>())
        {
            gameObject.AddComponent<Rigidbody2D>();
        }
        _r2d = gameObject.GetComponent<Rigidbody2D>();

        // No connected body is set, so the hinge anchors to a fixed point in the world; limits of
        // 0..0 stop it turning.
        var joint = gameObject.AddComponent<HingeJoint2D>();
        j2d = joint;

        var limit = new JointAngleLimits2D();
        limit.max = 0;
        limit.min = 0;
        joint.limits = limit;
        joint.useLimits = true;

        _r2d.bodyType = RigidbodyType2D.Dynamic;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    protected override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        Joint2D joint = gameObject.GetComponent<Joint2D>();
        if (joint)
        {
            // Exponential smoothing with factor 0.1. From 0 under a steady reaction of 20, it
            // reads 2, then 3.8, then 5.42, so a brief spike does not break the joint.
            fixedForce = Mathf.Lerp(fixedForce, joint.GetReactionForce(Time.fixedDeltaTime).magnitude, 0.1f);
            if (fixedForce > breakForce)
            {
                // A breakForce of 0 lets the physics engine break the joint.
                joint.breakForce = 0;

                GameObject suipian = Resources.Load<GameObject>("HelpPrefab/fangkuaisuipian");
                GameObject spgo_suipian = Instantiate(suipian);
                // The debris appears at the child named image, one unit along +z.
                spgo_suipian.transform.position = transform.Find("image").position + Vector3.forward;

                OnJointBreak2D(joint);
            }
        }
    }
}
