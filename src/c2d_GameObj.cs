/*
 * Keeps three sizes for each managed BoxCollider2D (original, shrunk, grown) so callers can switch
 * every collider at once through ColliderCtrl. It also adds these colliders to
 * GameManager.c2dInGame and removes them on destroy.
 */
using System.Collections.Generic;
using UnityEngine;


public interface ColliderCtrl
{
    void SetColliderSmall();
    void SetColliderNormal();
    void SetColliderBig();
}
public class c2d_GameObj : MonoBehaviour, ColliderCtrl
{
    protected List<Vector2> _c2dColliderSizeSmall = new List<Vector2>();
    protected List<Vector2> _c2dColliderSizeSource = new List<Vector2>();
    protected List<Vector2> _c2dColliderSizeBig = new List<Vector2>();
    protected List<BoxCollider2D> _dynamicColliderList;
    protected Collider2D _touchArea;
    public DynamicShape dynamicShape;
    protected ColliderStore cs;
    protected Rigidbody2D _r2d;
    /// <summary>
    /// When ColliderStore gives no list or an empty one, every BoxCollider2D on the object is used.
    /// Sizes are captured once here; a 1×1 collider gives small 0.97×0.97 and big 1.05×1.05. Entry
    /// i in each size list belongs to collider i.
    /// </summary>
    protected virtual void Awake()
    {
        cs = GetComponent<ColliderStore>();
        _dynamicColliderList = cs.dynamicColliderList;
        _touchArea = cs.touchArea;
        if (null == _dynamicColliderList || _dynamicColliderList.Count == 0)
        {
            _dynamicColliderList = new List<BoxCollider2D>(GetComponents<BoxCollider2D>());
        }
        foreach (var c2d in _dynamicColliderList)
        {
            _c2dColliderSizeSource.Add(c2d.size);
            _c2dColliderSizeSmall.Add(new Vector2(c2d.size.x-0.03f, c2d.size.y-0.03f));
            _c2dColliderSizeBig.Add(new Vector2(c2d.size.x + 0.05f, c2d.size.y + 0.05f));
        }
    }

    /// <summary>
    /// Calling this twice adds duplicates; OnDestroy's Remove takes out only one copy of each
    /// collider per call.
    /// </summary>
    public void SetToC2dInGame()
    {
        foreach (var c2d in _dynamicColliderList)
        {
            GameManager.I.c2dInGame.Add(c2d);
        }
    }
    public void SetColliderNormal()
    {
        for (int i = 0; i < _dynamicColliderList.Count; i++)
        {
            var c2d = _dynamicColliderList[i];
            c2d.size = _c2dColliderSizeSource[i];
        }
    }
    protected virtual void OnDestroy()
    {
        foreach (var c2d in _dynamicColliderList)
        {
            GameManager.I.c2dInGame.Remove(c2d);
        }
    }
    public void SetColliderSmall()
    {
        for (int i = 0; i < _dynamicColliderList.Count; i++)
        {
            var c2d = _dynamicColliderList[i];
            c2d.size = _c2dColliderSizeSmall[i];
        }
    }
    public void SetColliderBig()
    {
        for (int i = 0; i < _dynamicColliderList.Count; i++)
        {
            var c2d = _dynamicColliderList[i];
            c2d.size = _c2dColliderSizeBig[i];
        }
    }
}
