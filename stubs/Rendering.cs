// Stand-in for Unity's rendering, animation and audio (UnityEngine). The renderer is not rebuilt:
// nothing is drawn, GL keeps the frame's vertices, textures hold blank pixels and PNGs are real.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal float orthographicSize = 7;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                // This stub finds the camera by the name Main Camera, while Unity's Camera.main
                // looks for an enabled camera tagged MainCamera.
                var go = GameObject.Find("Main Camera");
                return go != null && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (var go in Engine.AllObjects())
                    foreach (var c in go.GetComponents<Camera>())
                        if (c.isActiveAndEnabled) list.Add(c);
                return list.ToArray();
            }
        }

        public void Render() { }

        float PixelWidth { get { return rect.width * Screen.width; } }
        float PixelHeight { get { return rect.height * Screen.height; } }
        float HalfWidth { get { return orthographicSize * PixelWidth / PixelHeight; } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(rect.x * Screen.width + ((p.x - c.x) / HalfWidth + 1) / 2 * PixelWidth,
                rect.y * Screen.height + ((p.y - c.y) / orthographicSize + 1) / 2 * PixelHeight, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + ((p.x - rect.x * Screen.width) / PixelWidth * 2 - 1) * HalfWidth,
                c.y + ((p.y - rect.y * Screen.height) / PixelHeight * 2 - 1) * orthographicSize, c.z + p.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipY;
    }

    public class Sprite : Object
    {
        internal Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // rect and pivot are ignored in this stub. Unity cuts the sprite from rect and places
            // its origin at pivot.
            return new Sprite { texture = texture, name = "Sprite" };
        }
    }

    public class AudioClip : Object { }

    public class Material : Object
    {
        /// <summary>
        /// Always true in this stub. Unity returns false when the pass should not be rendered.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        internal Color[] pixels;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            var src = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < src.width && sy < src.height && dx < width && dy < height)
                        pixels[dy * width + dx] = src.pixels[sy * src.width + sx];
                }
        }

        public void Apply() { }

        /// <summary>An 8-bit RGB PNG of the pixels, rows from the top.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    var row = new byte[1 + width * 3];
                    for (int x = 0; x < width; x++)
                    {
                        var c = pixels[y * width + x];
                        row[1 + x * 3] = (byte)(Mathf.Clamp01(c.r) * 255);
                        row[2 + x * 3] = (byte)(Mathf.Clamp01(c.g) * 255);
                        row[3 + x * 3] = (byte)(Mathf.Clamp01(c.b) * 255);
                    }
                    z.Write(row, 0, row.Length);
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            BigEndian(b, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            Array.Copy(data, 0, b, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(b, 8 + data.Length, ~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public static class GL
    {
        public const int LINES = 1;
        internal static readonly List<Vector3> vertices = new List<Vector3>();
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { vertices.Add(v); }
    }

    public static class Gizmos
    {
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public static class GUILayout
    {
        internal static readonly List<string> labels = new List<string>();
        public static void Label(string text) { labels.Add(text); }
    }

    public class Animation : Behaviour
    {
        internal bool isPlaying;
        public void Play() { isPlaying = true; }
    }

    public class Animator : Behaviour
    {
        internal string playedState;
        /// <summary>
        /// layer and normalizedTime are ignored here. Unity starts the state on that layer at that
        /// normalized time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { playedState = stateName; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        internal bool isPlaying;
        public void Play() { isPlaying = true; }
    }
}
