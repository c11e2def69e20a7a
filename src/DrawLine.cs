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
    /// Draws a one-unit grid from -13 to 13 on x and -7 to 7 on y after the camera renders.
    /// </summary>
    void OnPostRender()
    {
        if (!material)
        {
            Debug.LogError("请给材质资源赋值");
            return;
        }
        material.SetPass(0);
        // GL.LoadOrtho uses 0..1 coordinates, so DrawLine1 divides screen pixels by the screen
        // size.
        GL.LoadOrtho();
        GL.Begin(GL.LINES);

        for (int i = -7; i <= 7; i++)
        {
            Vector3 v1000 = camera.WorldToScreenPoint(new Vector3(-13, i, 0));
            Vector3 v_1000 = camera.WorldToScreenPoint(new Vector3(13, i, 0));
            DrawLine1(v1000.x, v1000.y, v_1000.x, v_1000.y);
        }
        for (int i = -13; i <= 13; i++)
        {
            Vector3 v000100 = camera.WorldToScreenPoint(new Vector3(i, -7, 0));
            Vector3 v00_100 = camera.WorldToScreenPoint(new Vector3(i, +7, 0));
            DrawLine1(v000100.x, v000100.y, v00_100.x, v00_100.y);
        }

        GL.End();
    }


    void DrawLine1(float x1, float y1, float x2, float y2)
    {

        GL.Vertex(new Vector3(x1 / Screen.width, y1 / Screen.height, 0));

        GL.Vertex(new Vector3(x2 / Screen.width, y2 / Screen.height, 0));
    }
}
