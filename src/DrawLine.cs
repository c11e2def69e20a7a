/*
 * Draws a one-unit world grid over the camera's image after it renders, as GL lines in screen
 * space.
 */
using UnityEngine;

public class DrawLine : MonoBehaviour
{
    public Material material;
    private Camera camera;

    // Use this for initialization
    void Awake()
    {
        camera = GetComponent<Camera>();
    }

    /// <summary>
    /// Runs only on an object with a Camera, because Awake takes that camera. Without a material it
    /// logs an error and draws nothing.
    /// </summary>
    void OnPostRender()
    {
        if (!material)
        {
            Debug.LogError("请给材质资源赋值");
            return;
        }
        material.SetPass(0);
        // GL.LoadOrtho uses 0..1 coordinates, so DrawScreenLine divides screen pixels by the
        // screen size.
        GL.LoadOrtho();
        GL.Begin(GL.LINES);

        // 15 horizontal lines, one at each whole y from -7 to 7, each from x = -13 to 13.
        for (int i = -7; i <= 7; i++)
        {
            Vector3 left = camera.WorldToScreenPoint(new Vector3(-13, i, 0));
            Vector3 right = camera.WorldToScreenPoint(new Vector3(13, i, 0));
            DrawScreenLine(left.x, left.y, right.x, right.y);
        }
        // 27 vertical lines, one at each whole x from -13 to 13, each from y = -7 to 7.
        for (int i = -13; i <= 13; i++)
        {
            Vector3 bottom = camera.WorldToScreenPoint(new Vector3(i, -7, 0));
            Vector3 top = camera.WorldToScreenPoint(new Vector3(i, +7, 0));
            DrawScreenLine(bottom.x, bottom.y, top.x, top.y);
        }

        GL.End();
    }


    void DrawScreenLine(float x1, float y1, float x2, float y2)
    {

        GL.Vertex(new Vector3(x1 / Screen.width, y1 / Screen.height, 0));

        GL.Vertex(new Vector3(x2 / Screen.width, y2 / Screen.height, 0));
    }
}
