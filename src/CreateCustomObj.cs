/*
 * Makes a placed level object touchable and draggable in the editor. Awake adds EasyTouch drag and
 * touch components and wires their events. It also sets every Rigidbody2D to static and turns off
 * the touch-area collider. A touch makes the object the editor's selection and brings it to z 4.
 * Dragging moves it to the pointer, rounded to whole units when snapping is on. The first drag of
 * a preview runs DragStartHandle once, reparents the object under objectsInGame and marks the
 * level changed.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class CreateCustomObj : MonoBehaviour
{
    QuickDrag _qDrag;
    QuickTouch _qTouch;

    

    Vector3 dragPos;

    public UnityEngine.Events.UnityAction DragStartHandle;

    public GameItemData itemData;

    void Awake()
    {
        _qDrag = gameObject.AddComponent<QuickDrag>();
        // The drag component does not move the object itself; OnDrag sets the position.
        _qDrag.isDragMoveObject = false;

        _qTouch = gameObject.AddComponent<QuickTouch>();

        _qDrag.onDrag = new QuickDrag.OnDrag();
        _qDrag.onDrag.AddListener(OnDrag);

        _qDrag.onDragStart = new QuickDrag.OnDragStart();
        _qDrag.onDragStart.AddListener(OnDragStart);

        _qDrag.onDragEnd = new QuickDrag.OnDragEnd();
        _qDrag.onDragEnd.AddListener(OnDragEnd);

        _qTouch.onTouch = new QuickTouch.OnTouch();
        _qTouch.onTouch.AddListener(OnTouch);

        foreach (var rd in GetComponents<Rigidbody2D>())
        {
            // Static bodies are not moved by physics while pieces are being edited.
            rd.bodyType = RigidbodyType2D.Static;
        }

        itemData = new GameItemData();
        var colliderData = GetComponent<ColliderStore>();
        // The GetComponent result is used without a null check, so the object needs a
        // ColliderStore.
        if (colliderData.touchArea)
        {
            colliderData.touchArea.enabled = false;
        }
    }

    void Start()
    {
        
    }

    void OnTouch(Gesture g)
    {
        CreaterMgr.I.selectionObj = this;
        // The selectionGameItemData setter rebuilds the right panel whenever the value changes.
        if (CreaterMgr.I.selectionGameItemData != itemData)
        {
            CreaterMgr.I.selectionGameItemData = itemData ;
        }
        // z 4 sits in front of unselected objects, which the selectionObj setter puts back at z 5.
        this.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 4);
    }
    
    void OnDrag(Gesture g)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(g.position);
        pos = new Vector3(pos.x, pos.y, 4);
        // Snapping rounds halves away from zero: 2.5 becomes 3, -2.5 becomes -3 and 1.4 becomes 1.
        transform.localPosition = CreaterMgr.I.isSnap ? 
            new Vector3((int)(pos.x > 0 ? pos.x + 0.5 : pos.x - 0.5), (int)(pos.y > 0 ? pos.y + 0.5 : pos.y - 0.5), 4) : pos;
    }

    void OnDragStart(Gesture g)
    {
        if(DragStartHandle != null)
        {
            DragStartHandle();
            // Clearing the handle makes the refill and reparenting happen once per object; later
            // drags only set the changed flag.
            DragStartHandle = null;
            transform.parent = CreaterMgr.I.objectsInGame;
        }

        CreaterMgr.I.isChangeAnyThing = true;
    }

    void OnDragEnd(Gesture g)
    {
        
    }

    void LateUpdate()
    {
        
    }
}
