/*
 * Wraps the few Unity calls that every builder repeats: making a GameObject, parenting it without
 * changing its local values, adding a component and setting its first fields. Each helper returns
 * what it made so the caller can keep wiring it, and every UI piece starts from UI, so it carries
 * a RectTransform.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small helpers for the scene and prefab builders: objects, UI pieces, sprites and boxes.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // SetParent with false keeps local values, and the position is set after parenting, so x,
        // y and z are local to the parent, or world coordinates when parent is null.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject UI(string name, Transform parent, bool active = true)
    {
        // Passing RectTransform to the constructor gives the object a RectTransform instead of a
        // plain Transform; when active is false the object is switched off at once.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static Image Image(string name, Transform parent, string sprite = null)
    {
        var image = UI(name, parent).AddComponent<Image>();
        // A null path leaves the Image without a sprite; a path with no asset behind it sets the
        // sprite to null.
        if (sprite != null) image.sprite = Resources.Load<Sprite>(sprite);
        return image;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick = null)
    {
        var go = UI(name, parent);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    public static InputField Input(string name, Transform parent)
    {
        return UI(name, parent).AddComponent<InputField>();
    }

    public static SpriteRenderer Sprite(string name, Transform parent, string sprite, float x = 0, float y = 0, float z = 0)
    {
        var sr = Obj(name, parent, x, y, z).AddComponent<SpriteRenderer>();
        sr.sprite = Resources.Load<Sprite>(sprite);
        return sr;
    }

    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    public static Rigidbody2D Body(GameObject go, RigidbodyType2D type)
    {
        var rb = go.AddComponent<Rigidbody2D>();
        rb.bodyType = type;
        return rb;
    }

    public static GameObject Camera(bool adapt = true)
    {
        // The camera sits at z -10, in front of the sprites at z 0 and the backgrounds the scenes
        // put at z 10; ScreenAdapt is left off when adapt is false.
        var go = Obj("Main Camera", null, 0, 0, -10);
        go.AddComponent<Camera>();
        go.AddComponent<AudioSource>();
        if (adapt) go.AddComponent<ScreenAdapt>();
        return go;
    }
}
