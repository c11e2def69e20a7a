/*
 * Drives a block that hangs from a swinging line, can be dragged onto a grid, and then falls under
 * physics. Awake wires EasyTouch touch, tap and drag events to the handlers below.
 * GenerateLineForHang must run before any touch, or before LateUpdate runs in DRAG, because both
 * use the line. SetState moves the block from DRAG to DYNAMIC_STAR on a drop that overlaps
 * nothing, and from there to DYNAMIC_MASSUP on its first collision. The static beDragBlock and
 * onlyOneHang are shared by all blocks: beDragBlock marks the block being held, and onlyOneHang
 * lets one block at a time run the DRAG setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HedgehogTeam.EasyTouch;
using UnityEngine.Events;

public class Block : c2d_GameObj
{
    private static bool onlyOneHang = false;


    /// <summary>
    /// Set to true once another drag starts while this block is falling. After that the magpie
    /// stops following this block, and InactiveMagpie leaves it visible. Nothing in this class sets
    /// it back to false.
    /// </summary>
    private bool _isDynamicMagpieEnd = false;
    private BlockState _state;
    public UnityAction onDragStart;
    public UnityAction onDragEnd;

    private Vector3 dragBeginPos;   //开始拖拽前的位置

    private Vector2 lastRot;

    private QuickDrag _qDrag;
    private QuickTouch _qTouch;
    private QuickTap _qTap;
    private QuickLongTap _qLongTap;

    public static Block beDragBlock;    // 当前拖拽中的Block



    private Transform spriteRenderTrans;
    private int colliderTimes = 0;


    /// <summary>
    /// Mass given to the body one physics step after it enters DYNAMIC_MASSUP; in DYNAMIC_STAR the
    /// mass is 0.
    /// </summary>
    public float massCache = 1f;

    private LineForHang lineForHang;


    /// <summary>
    /// Lets OnTap tell a plain tap, which sends the block back to its line, apart from the end of a
    /// drag.
    /// </summary>
    bool hasDragStarted = false;



    private Coroutine coroutine;
    /// <summary>
    /// Every running CollisionShock reads this one start time.
    /// </summary>
    private float shockTime;
    /// <summary>
    /// Start phase of the shake. It is passed to Mathf.Sin, so it is read in radians.
    /// </summary>
    float beginShakeAngle = -90;

    /// <summary>
    /// Snapped local position that LateUpdate puts on the dragged block each frame.
    /// </summary>
    private Vector3 dragBlockPos = Vector3.zero;



    /// <summary>
    /// Restarting resets shockTime, so any shake still running on another sprite is also stretched
    /// to the new end time.
    /// </summary>
    public void SetCollisionShock(SpriteRenderer sr)
    {
        shockTime = Time.time;
        StartCoroutine( CollisionShock(sr));
    }
    /// <summary>
    /// For 0.07 s the sprite's y is offset from its start by sin(phase) * (0.07 - t). At t = 0.02
    /// the offset is at most 0.05 units, and it reaches 0 at the end. The phase steps 80 radians
    /// per frame, so frames jump between offsets rather than tracing a smooth wave. x and z follow
    /// the sprite's current position, and the start position is restored afterwards.
    /// </summary>
    IEnumerator CollisionShock(SpriteRenderer sr )
    {
        var cache = sr.transform.position;
        int i = 0;
        while( Time.time - shockTime < 0.07f)
        {
            float t = Time.time -  shockTime;
            sr.transform.position = new Vector3(sr.transform.position.x, cache.y + Mathf.Sin(beginShakeAngle + i * 80) * (0.07f - t), sr.transform.position.z);
            i++;
            yield return new WaitForEndOfFrame();
        }

        sr.transform.position = cache;
    }

    void OnDestroy()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        // The line is instantiated without a parent, so it is not destroyed along with the block
        // and has to be removed here.
        if (lineForHang)
        {
            Destroy(lineForHang.gameObject);
        }
    }

    public void GenerateLineForHang()
    {
        GameObject lineForHang_go = Resources.Load<GameObject>("HelpPrefab/line");
        lineForHang = Instantiate(lineForHang_go).GetComponent<LineForHang>();
        Vector3 pos = transform.position;
        // The line hangs at a fixed world height of 6.8, above the block's x. LateUpdate then
        // pulls a block that is not being dragged under the line's point.
        lineForHang.transform.position = new Vector3(pos.x, 6.8f, 0);

        AddForce();
    }

    public void SetResetPos()
    {
        // Makes the current position both the snapped drag target and the place ResetToBeginState
        // returns to.
        dragBlockPos = transform.localPosition;
        dragBeginPos = dragBlockPos;
    }

    void InteractBegin()
    {
        if (onDragStart != null)
            onDragStart.Invoke();
        beDragBlock = this;
        // While the block hangs, this is wherever the swinging line has carried it.
        dragBeginPos = transform.localPosition;
        // A held block is shown at full size; a hanging block is shown at 0.6.
        transform.localScale = Vector3.one;

        GameManager.I.dragFlagBlue.gameObject.SetActive(true);
        GameManager.I.magpie.gameObject.SetActive(true);

        lineForHang.gameObject.SetActive(false);
    }

    public void AddForce()
    {
        // The tilt is in degrees, from -6 to 6, and the force grows with its size. x = 3 gives
        // Lerp(40, 80, 0.5) = 60. x = -6 gives 80, applied as -80.
        float x = UnityEngine.Random.Range(-6f, 6f);
        float force = Mathf.Lerp(40, 80, Mathf.Abs(x) / 6f);

        lineForHang.transform.eulerAngles = new Vector3(0, 0, x);
        // The push takes the tilt's sign, so the line is pushed the way it leans.
        lineForHang.push(force * Mathf.Sign(x));
    }

    void ResetToBeginState()
    {
        // Both values are restored, so neither the transform nor the snapped target keeps the
        // dropped spot.
        dragBlockPos = dragBeginPos;
        transform.localPosition = dragBeginPos;
        transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

        lineForHang.gameObject.SetActive(true);

        GameManager.I.dragFlagRed.gameObject.SetActive(false);
        GameManager.I.dragFlagBlue.gameObject.SetActive(false);
        GameManager.I.magpie.gameObject.SetActive(false);

        GameManager.I.revertAreaTip.SetActive(false);

        beDragBlock = null;

        // A fresh random push restarts the swing.
        AddForce();
    }

    protected override void Awake()
    {
        base.Awake();
        // These EasyTouch setters are static, so each Block's Awake applies them to all touch
        // handling, not just to this block.
        EasyTouch.SetEnable2FingersGesture(false);
        EasyTouch.SetLongTapTime(99);
        EasyTouch.SetDoubleTapMethod(EasyTouch.DoubleTapDetection.ByTime);
        EasyTouch.SetDoubleTapTime(0);


        spriteRenderTrans = GetComponentInChildren<SpriteRenderer>().transform;

        _qTouch = gameObject.AddComponent<QuickTouch>();
        _qTouch.onTouch = new QuickTouch.OnTouch();
        _qTouch.onTouch.AddListener(OnTouch);

        _qTap = gameObject.AddComponent<QuickTap>();
        _qTap.onTap = new QuickTap.OnTap();
        _qTap.onTap.AddListener(OnTap);

        _qDrag = gameObject.AddComponent<QuickDrag>();
        _qDrag.onDrag = new QuickDrag.OnDrag();
        _qDrag.onDrag.AddListener(OnDrag);

        _qDrag.onDragStart = new QuickDrag.OnDragStart();
        _qDrag.onDragStart.AddListener(OnDragStart);

        _qDrag.onDragEnd = new QuickDrag.OnDragEnd();
        _qDrag.onDragEnd.AddListener(OnDragEnd);

        // _r2d is looked up rather than added, so the prefab must already carry a Rigidbody2D for
        // SetState to work.
        _r2d = gameObject.GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// A touch starts the interaction at once, before any drag: the block is enlarged and becomes
    /// beDragBlock.
    /// </summary>
    void OnTouch(Gesture g)
    {
        GameManager.I.revertAreaTip.SetActive(true);
        InteractBegin();
    }

    void OnTap(Gesture g)
    {
        Debug.Log("OnTap");

        // Only a tap with no drag in progress sends the block back to its line.
        if (!hasDragStarted)
        {
            ResetToBeginState();
        }
    }

    void OnLongTap(Gesture g)
    {
        Debug.Log("OnLongTap");

        if (!hasDragStarted)
        {
            ResetToBeginState();
        }
    }

    void OnDragStart(Gesture g)
    {
        // A second finger cancels the interaction and puts the block back on its line.
        if (_qDrag.isMultiTouch || _qDrag.is2Finger)
        {
            ResetToBeginState();
        }
    }

    void OnDrag(Gesture g)
    {
        hasDragStarted = true;

        switch (_state)
        {
            case BlockState.DRAG:
                Vector3 pos = transform.localPosition;
                // Rounds half away from zero, then clamps x to -15..15 and y to 3..6. For example
                // (2.6, 7.4) becomes (3, 6), and x = -2.5 becomes -3. LateUpdate applies the
                // result to the transform.
                dragBlockPos = new Vector3(Mathf.Clamp((int)(pos.x > 0 ? pos.x + 0.5 : pos.x - 0.5), -15, 15), Mathf.Clamp((int)(pos.y > 0 ? pos.y + 0.5 : pos.y - 0.5), 3, 6), 0);
                break;
            case BlockState.DYNAMIC_STAR:
            case BlockState.DYNAMIC_MASSUP:
            default:
                break;
        }
    }


    void OnDragEnd(Gesture g)
    {
        if (onDragEnd != null)
            onDragEnd.Invoke();
        beDragBlock = null;

        GameManager.I.revertAreaTip.SetActive(false);
        GameManager.I.dragFlagRed.gameObject.SetActive(false);
        GameManager.I.dragFlagBlue.gameObject.SetActive(false);

        // The magpie is hidden after 0.5 s, unless this block has set _isDynamicMagpieEnd by then.
        StartCoroutine(InactiveMagpie());

        switch (_state)
        {
            case BlockState.DRAG:
                Vector3 pos = transform.localPosition;
                // Applies the same snapping as OnDrag to the transform itself, so the overlap test
                // below checks the final grid spot.
                transform.localPosition = new Vector3(Mathf.Clamp((int)(pos.x > 0 ? pos.x + 0.5 : pos.x - 0.5), -15, 15), Mathf.Clamp((int)(pos.y > 0 ? pos.y + 0.5 : pos.y - 0.5), 3, 6), 0);

                // IsContactOther counts overlaps of any kind, so a drop onto the revert area also
                // sends the block back.
                if (IsContactOther())
                {
                    ResetToBeginState();
                }
                else
                {
                    SetState(BlockState.DYNAMIC_STAR);
                    lineForHang.gameObject.SetActive(false);
                }

                // Set whether the drop succeeded or not.
                GameManager.I.isCheckSleep = true;
                break;
            case BlockState.DYNAMIC_STAR:
            case BlockState.DYNAMIC_MASSUP:
            default:
                break;
        }

        hasDragStarted = false;
    }

    IEnumerator InactiveMagpie()
    {
        yield return new WaitForSeconds(.5f);
        if (!_isDynamicMagpieEnd)
            GameManager.I.magpie.gameObject.SetActive(false);
    }

    bool IsContactOther()
    {
        int overLapCount = 0;
        foreach (var c in _dynamicColliderList)
        {
            // Counts overlaps with every solid collider, placed objects and the revert area alike,
            // with an empty filter that accepts all layers.
            overLapCount += c.OverlapCollider(new ContactFilter2D(), new List<Collider2D>());
        }
        return overLapCount > 0;
    }

    /// <summary>
    /// Returns true as soon as any collider's overlap results include GameManager's revert area.
    /// Returns false when none do, or when the collider list is empty.
    /// </summary>
    bool IsInRevertArea()
    {
        int overLapCount = 0;

        // Every overlap of each collider is kept, so the revert area is found beside other objects
        // too.
        List<Collider2D> c2ds = new List<Collider2D>();

        foreach (var c in _dynamicColliderList)
        {
            overLapCount += c.OverlapCollider(new ContactFilter2D(), c2ds);
            if (c2ds.Contains(GameManager.I.revertArea)) return true;
        }
        return false;
    }

    /// <summary>
    /// Only the drag component is switched. Touch and tap stay on until DYNAMIC_MASSUP turns them
    /// off.
    /// </summary>
    void QuickEnable(bool enable)
    {
        _qDrag.enabled = enable;
    }

    /// <summary>
    /// Removes the listeners that Awake registered on the gesture components.
    /// </summary>
    void QuickClean()
    {
        _qTouch.onTouch.RemoveAllListeners();
        _qTap.onTap.RemoveAllListeners();
        _qDrag.onDrag.RemoveAllListeners();
        _qDrag.onDragStart.RemoveAllListeners();
        _qDrag.onDragEnd.RemoveAllListeners();
    }

    void LateUpdate()
    {
        switch (_state)
        {
            case BlockState.DRAG:
                // A block that is not being dragged hangs from the line. Multiplying the matrix by
                // a Vector3 uses w = 0, so localOffset is the offset of cs.point from the pivot in
                // world space, rotated and scaled. Subtracting it from the line's point puts that
                // point exactly on the line.
                if (this != beDragBlock)
                {
                    Vector3 localOffset = transform.localToWorldMatrix * cs.point.localPosition;
                    transform.position = lineForHang.point.position - localOffset;
                    return;
                }
                // The dragged block shows the snapped position from OnDrag, not the raw position.
                transform.localPosition = dragBlockPos;

                // The bounds start from the first collider, so _dynamicColliderList must not be
                // empty. The other colliders are merged in to size the drag flag.
                Bounds bounds = new Bounds(_dynamicColliderList[0].bounds.center, _dynamicColliderList[0].bounds.size);
                for (int i = 1; i < _dynamicColliderList.Count; i++)
                {
                    bounds.Encapsulate(_dynamicColliderList[i].bounds);
                }

                GameManager.I.SetDragFlag(bounds, IsContactOther(), IsInRevertArea());
                break;
            case BlockState.DYNAMIC_STAR:
                if (!_isDynamicMagpieEnd)
                {
                    // While no block is held, the magpie rides one unit above this falling block.
                    // Once any drag starts, the following stops for good.
                    if (beDragBlock == null)
                    {
                        Vector3 pos = GameManager.I.magpie.position;
                        pos.y = transform.position.y + 1;
                        GameManager.I.magpie.position = pos;
                    }
                    else
                    {
                        _isDynamicMagpieEnd = true;
                    }
                }
                break;
            case BlockState.DYNAMIC_MASSUP:
            default:
                break;
        }
    }

    void FixedUpdate()
    {

    }

    public void SetState(BlockState NextState)
    {
        // Leaving DRAG clears onlyOneHang before the new state is set up, so a move to any state
        // frees the slot.
        BeforeStateChange();
        //进入某状态操作
        switch (NextState)
        {
            case BlockState.DRAG:
                // If another block holds the slot, this setup is skipped, but _state still becomes
                // DRAG below.
                if (onlyOneHang)
                    break;
                onlyOneHang = true;

                for (int i = 0; i < _dynamicColliderList.Count; i++)
                {
                    BoxCollider2D c2d = _dynamicColliderList[i];
                    c2d.isTrigger = true;
                    // _c2dColliderSizeSmall is read at the same index, so it must be at least as
                    // long as _dynamicColliderList. The colliders become triggers while the block
                    // hangs or is held.
                    c2d.size = _c2dColliderSizeSmall[i];
                }

                transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                break;
            case BlockState.DYNAMIC_STAR:
                // Input is shut off, and the body falls under gravity with zero mass and no
                // starting velocity.
                _touchArea.enabled = false;
                QuickEnable(false);
                _r2d.bodyType = RigidbodyType2D.Dynamic;
                _r2d.drag = 1;
                _r2d.mass = 0;
                _r2d.simulated = true;
                _r2d.velocity = Vector2.zero;
                _r2d.gravityScale = 1;

                for (int i = 0; i < _dynamicColliderList.Count; i++)
                {
                    BoxCollider2D c2d = _dynamicColliderList[i];
                    // The colliders turn solid, so the landing raises OnCollisionEnter2D.
                    c2d.isTrigger = false;
                }

                GameManager.I.sleepingTestGroup.Add(_r2d);
                break;
            case BlockState.DYNAMIC_MASSUP:
                _qTouch.enabled = false;
                _qTap.enabled = false;

                SetToC2dInGame();
                _r2d.velocity = Vector3.zero;
                SetColliderNormal();
                _r2d.angularVelocity = 0;

                // massUp restores the real mass one physics step later.
                StartCoroutine(massUp());
                break;
        }
        _state = NextState;
    }

    public void BeforeStateChange()
    {
        //离开某状态操作
        switch (_state)
        {
            case BlockState.DRAG:
                onlyOneHang = false;
                break;
            case BlockState.DYNAMIC_STAR:
            default:
                break;
        }
    }


    /// <summary>
    /// Once started, this sets the mass even if the block has left DYNAMIC_MASSUP by then.
    /// </summary>
    IEnumerator massUp()
    {
        yield return new WaitForFixedUpdate();
        _r2d.mass = massCache;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        switch (_state)
        {
            case BlockState.DRAG:
                // In DRAG, colliderTimes tracks how many trigger contacts are currently inside the
                // block; other states ignore triggers.
                colliderTimes++;
                break;
            case BlockState.DYNAMIC_STAR:
                break;
            case BlockState.DYNAMIC_MASSUP:
                break;
            default:
                break;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        switch (_state)
        {
            case BlockState.DRAG:
                colliderTimes--;
                break;
            case BlockState.DYNAMIC_STAR:
                break;
            case BlockState.DYNAMIC_MASSUP:
                break;
            default:
                break;
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        switch (_state)
        {
            case BlockState.DRAG:
                break;
            case BlockState.DYNAMIC_STAR:
                // The first collision while falling switches to DYNAMIC_MASSUP, so this branch
                // runs at most once per fall.
                SetState(BlockState.DYNAMIC_MASSUP);

                GameObject fog_go = Resources.Load<GameObject>("HelpPrefab/fog");
                // Two contacts at most 1.1 apart get a single fog at their midpoint: (0,0) and
                // (1,0) give one fog at (0.5,0). Any other set of contacts gets one fog per
                // contact, all at z = -2.
                if (col.contacts.Length == 2 && Vector2.Distance(col.contacts[0].point, col.contacts[1].point) <= 1.1)
                {
                    Vector2 point = Vector2.zero;
                    foreach (var p in col.contacts)
                    {
                        point += p.point;
                    }
                    point /= 2;
                    GameObject fog = Instantiate(fog_go);
                    fog.transform.position = new Vector3(point.x, point.y, -2);
                }
                else
                {
                    foreach (var p in col.contacts)
                    {
                        GameObject fog = Instantiate(fog_go);
                        fog.transform.position = new Vector3(p.point.x, p.point.y, -2);
                    }
                }

                // Shakes the sprite under the collider reported by the first contact.
                SetCollisionShock( col.contacts[0].collider.GetComponentInChildren<SpriteRenderer>());
                break;
            case BlockState.DYNAMIC_MASSUP:
                break;
            default:
                break;
        }
    }

}
