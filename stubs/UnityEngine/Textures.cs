// Stand-in for the Unity engine: Texture, Texture2D, RenderTexture, TextureFormat, Sprite, SpriteMeshType, Material, Shader and Graphics.Blit.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1,
    }

    // Every texture keeps real pixels, row 0 at the bottom as in Unity.
    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;
        internal Color[] m_pixels;

        public virtual int width { get { return m_width; } }
        public virtual int height { get { return m_height; } }

        internal void Allocate(int w, int h, Color fill)
        {
            m_width = w < 1 ? 1 : w;
            m_height = h < 1 ? 1 : h;
            m_pixels = new Color[m_width * m_height];
            Fill(fill);
        }

        internal void Fill(Color c)
        {
            for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = c;
        }

        // Clamped read, as a texture in clamp mode.
        internal Color PixelAt(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_width - 1);
            y = Mathf.Clamp(y, 0, m_height - 1);
            return m_pixels[y * m_width + x];
        }

        internal void SetPixelAt(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
            m_pixels[y * m_width + x] = c;
        }
    }

    public sealed class Texture2D : Texture
    {
        TextureFormat m_format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipChain argument is ignored and no mip levels exist in this stub, whereas Unity
        /// allocates a mipmap chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            m_format = format;
            Allocate(width, height, Color.clear);
        }

        internal static Texture2D Blank(string name, int width, int height)
        {
            Texture2D t = new Texture2D(width, height);
            t.m_name = name;
            return t;
        }

        public TextureFormat format { get { return m_format; } }

        public Color GetPixel(int x, int y) { return PixelAt(x, y); }

        public void SetPixel(int x, int y, Color color) { SetPixelAt(x, y, color); }

        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            int n = colors.Length < m_pixels.Length ? colors.Length : m_pixels.Length;
            System.Array.Copy(colors, m_pixels, n);
        }

        // Pixels are used directly, so there is nothing to upload.
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        /// <summary>
        /// Does nothing and leaves format unchanged in this stub, while Unity compresses the pixels
        /// at runtime and switches the texture to a compressed format.
        /// </summary>
        public void Compress(bool highQuality) { }

        // Copies from RenderTexture.active, or from the screen, which is blank (opaque black) here.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture src = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int rx = sx + x, ry = sy + y;
                    Color c;
                    if (src != null) c = rx >= 0 && ry >= 0 && rx < src.m_width && ry < src.m_height ? src.PixelAt(rx, ry) : Color.clear;
                    else c = Color.black;
                    SetPixelAt(destX + x, destY + y, c);
                }
            }
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            ReadPixels(source, destX, destY);
        }

        public byte[] EncodeToPNG()
        {
            return PngCodec.Encode(m_width, m_height, m_pixels);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        /// <summary>
        /// The depth argument is ignored and no depth buffer is made, unlike Unity's RenderTexture.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height, Color.clear);
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D m_texture;
        Rect m_rect;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight);
        }

        /// <summary>
        /// Only texture and rect are kept; pivot, pixelsPerUnit, extrude and meshType are dropped,
        /// whereas Unity's sprite stores its pivot and pixels per unit and builds its mesh from
        /// them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            Sprite s = new Sprite();
            s.m_texture = texture;
            s.m_rect = rect;
            return s;
        }

        public Texture2D texture { get { return m_texture; } }
        public Rect rect { get { return m_rect; } }
    }

    public class Material : Object
    {
        Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        internal Material(string name) { m_name = name; }

        // No shader runs here; the material only keeps its textures.
        public Material(Shader shader) { }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetTexture(string name, Texture value) { m_textures[name] = value; }

        public Texture GetTexture(string name)
        {
            Texture t;
            return m_textures.TryGetValue(name, out t) ? t : null;
        }
    }

    public sealed class Shader : Object
    {
        Shader() { }
    }

    public class Graphics
    {
        // Copies source into dest, scaled to dest's size (nearest pixel).
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (source == null || dest == null) return;
            for (int y = 0; y < dest.m_height; y++)
            {
                for (int x = 0; x < dest.m_width; x++)
                {
                    dest.m_pixels[y * dest.m_width + x] = source.PixelAt(x * source.m_width / dest.m_width, y * source.m_height / dest.m_height);
                }
            }
        }
    }
}
