/*
 * Shows a panel whose background is a screenshot of the current view. Awake finds the close button
 * and the background image by name among the first child's children, then hides the panel. Show
 * renders every camera into an off-screen texture, saves it as a PNG, puts it on the background
 * image and then reveals the panel.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UIShot : MonoBehaviour
{
    private Transform _transform;
    private Transform _wrapperTrans;
    private GameObject _gameObject;

    //ui相关
    private Button _btnClose;
    private Image _bgImage;

    private void Awake()
    {
        _gameObject = gameObject;
        _transform = transform;
        _wrapperTrans = _transform.GetChild(0);
        InitComponent();
        _gameObject.SetActive(false);
    }
    /// <summary>
    /// Only children named Close and BGImage are picked up; any other child is ignored.
    /// </summary>
    private void InitComponent()
    {
        for (int i = 0; i < _wrapperTrans.childCount; i++)
        {
            var tempTran = _wrapperTrans.GetChild(i);
            switch (tempTran.name)
            {
                case "Close":
                    _btnClose = tempTran.GetComponent<Button>();
                    _btnClose.onClick.AddListener(Close);
                    break;
                case "BGImage":
                    _bgImage = tempTran.GetComponent<Image>();
                    break;
            }
        }

    }
    public void Close()
    {
        _gameObject.SetActive(false);
    }

    public void Show()
    {

        // The capture runs before the panel is activated, so a closed panel does not appear in the
        // picture.
        Texture2D texture = CaptureCamera(new Rect(0, 0, Screen.width, Screen.height));
        Sprite skinImg = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        _bgImage.sprite = skinImg;
        _gameObject.SetActive(true);
    }

    Texture2D CaptureCamera(Rect rect)
    {
        // Every camera draws into the same screen-sized texture in Camera.allCameras order.
        // ReadPixels then copies the active render texture into a CPU-side texture without alpha
        // or mipmaps.
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
        Camera[] cameras = Camera.allCameras;
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].targetTexture = rt;
            cameras[i].Render();
        }
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        for (int i = 0; i < cameras.Length; i++)
        {
            // Cameras go back to drawing to the screen, and the temporary render texture is
            // released.
            cameras[i].targetTexture = null;
        }

        RenderTexture.active = null;
        Destroy(rt);
        byte[] bytes = screenShot.EncodeToPNG();
        // Each capture overwrites the same file.
        string filename = Application.persistentDataPath + "/Screenshot.png";
        Debug.Log("ScreenShot:" + filename);
        File.WriteAllBytes(filename, bytes);
        return screenShot;
    }
}
