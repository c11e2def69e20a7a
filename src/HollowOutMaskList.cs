/*
 * Draws a UI overlay that covers its own rectangle except for a hole over the first RectTransform
 * in a list. Pointer events pass through only inside that hole. SetTarget stores the list and
 * measures the first target relative to this graphic. A change of bounds marks the graphic dirty,
 * and OnPopulateMesh then builds a frame of eight triangles around the hole. With no targets the
 * bounds are zeroed, the default full mesh is drawn and every raycast is blocked.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

public class HollowOutMaskList : MaskableGraphic, ICanvasRaycastFilter
{
    [SerializeField]
    private List<RectTransform> _targets;
    private Transform _cacheTrans;
    private Vector3 _targetMin = Vector3.zero;
    private Vector3 _targetMax = Vector3.zero;

    /// <summary>
    /// Cleared by _RefreshView, so each SetTarget call measures at most once.
    /// </summary>
    private bool _canRefresh = true;

    public void SetTarget(List<RectTransform> targets)
    {
        _canRefresh = true;
        _targets = targets;
        _RefreshView();
    }

    private void _SetTarget(Vector3 tarMin, Vector3 tarMax)
    {
        // Skipping unchanged bounds avoids rebuilding the mesh when nothing moved.
        if (tarMin == _targetMin && tarMax == _targetMax) return;
        _targetMin = tarMin;
        _targetMax = tarMax;
        SetAllDirty();
    }

    private void _RefreshView()
    {
        if (!_canRefresh) return;
        _canRefresh = false;

        if (_targets == null || _targets.Count == 0)
        {
            _SetTarget(Vector3.zero, Vector3.zero);
            SetAllDirty();
            return;
        }

        foreach (var item in _targets)
        {
            // Bounds are in this graphic's local space, the same space OnPopulateMesh uses for
            // vertex positions.
            var bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(_cacheTrans, item);
            _SetTarget(bounds.min, bounds.max);
            // The hole stays over the first target, where touches pass.
            break;
        }
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        if (_targetMin == Vector3.zero && _targetMax == Vector3.zero)
        {
            base.OnPopulateMesh(vh);
            return;
        }
        vh.Clear();

        UIVertex vert = UIVertex.simpleVert;
        vert.color = color;

        var pivot = rectTransform.pivot;
        var rect = rectTransform.rect;
        // These are the rect corners relative to the pivot; a 200 by 100 rect with pivot (0.5,
        // 0.5) gives (-100, -50) and (100, 50).
        Vector3 minPos = new Vector3(-pivot.x * rect.width, -pivot.y * rect.height);
        Vector3 maxPos = new Vector3((1 - pivot.x) * rect.width, (1 - pivot.y) * rect.height);

        // Outer
        vert.position = new Vector3(minPos.x, maxPos.y);
        vh.AddVert(vert);
        vert.position = new Vector3(maxPos.x, maxPos.y);
        vh.AddVert(vert);
        vert.position = new Vector3(maxPos.x, minPos.y);
        vh.AddVert(vert);
        vert.position = minPos;
        vh.AddVert(vert);

        // Inner
        vert.position = new Vector3(_targetMin.x, _targetMax.y);
        vh.AddVert(vert);
        vert.position = new Vector3(_targetMax.x, _targetMax.y);
        vh.AddVert(vert);
        vert.position = new Vector3(_targetMax.x, _targetMin.y);
        vh.AddVert(vert);
        vert.position = new Vector3(_targetMin.x, _targetMin.y);
        vh.AddVert(vert);

        // Outer vertices 0-3 and inner vertices 4-7 both run top-left, top-right, bottom-right,
        // bottom-left. Each side of the frame takes two triangles, leaving the inner rectangle
        // empty.
        vh.AddTriangle(4, 0, 1);
        vh.AddTriangle(4, 1, 5);
        vh.AddTriangle(5, 1, 2);
        vh.AddTriangle(5, 2, 6);
        vh.AddTriangle(6, 2, 3);
        vh.AddTriangle(6, 3, 7);
        vh.AddTriangle(7, 3, 0);
        vh.AddTriangle(7, 0, 4);
    }

    bool ICanvasRaycastFilter.IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
    {
        if (_targets == null || _targets.Count == 0) return true;
        // Returning false inside the first target lets the click reach whatever lies beneath the
        // hole.
        return !RectTransformUtility.RectangleContainsScreenPoint(_targets[0], screenPos, eventCamera);
    }

    protected override void Awake()
    {
        base.Awake();
        _cacheTrans = GetComponent<RectTransform>();
    }
}
