/*
 * Keeps the canvas as a row-major array of colours on the CPU and publishes it to a RenderTexture.
 * Drawing turns screen points into canvas pixels and stamps the pen (penTex, or a generated round
 * pen) at even steps along each segment; stamps reveal the source picture, paint a line colour, or
 * lower alpha when erasing. flush writes the pixels, tinted and faded by the canvas colour and
 * alpha, into a Texture2D and blits it to the render texture; the renderTexture getter and EndDraw
 * call it. A box of painted pixels bounds clearing and ClickDraw's work, and two static weak
 * tables let ClickDraw find the painter behind a render texture and the blend settings behind a
 * material. Init must run before any drawing; Start runs it when isAutoInit is set.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// A paint canvas on a quad: pen strokes from screen points, reveal of a source picture
/// (Scribble/Makeup), solid or multicolour lines, an eraser, and stamping one canvas onto another.
/// The pixels are kept here and published to renderTexture, which is what the canvas shows.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    /// <summary>
    /// Scribble and Makeup reveal sourceTex and use scribbleShader; the two line types paint
    /// colours and use paintShader.
    /// </summary>
    public enum PaintType
    {
        Scribble,
        DrawLine,
        DrawColorfulLine,
        Makeup
    }

    /// <summary>
    /// Canvas pixels per local unit of the quad, which is centred on the transform.
    /// </summary>
    private const float PIXELS_PER_UNIT = 100f;

    /// <summary>
    /// Width in canvas pixels of the round pen used when no penTex is set.
    /// </summary>
    private const int DEFAULT_PEN_SIZE = 32;

    public PaintType paintType = PaintType.Scribble;
    public Texture2D sourceTex;
    public Texture2D penTex;
    /// <summary>
    /// Multiplies the pen's pixel size; a stamp is never narrower or shorter than one canvas pixel.
    /// </summary>
    public float brushScale = 1f;
    /// <summary>
    /// Also decides what ResetCanvas leaves: a reveal-type canvas is refilled with the whole source
    /// while erasing.
    /// </summary>
    public bool isEraser = false;
    public bool isAutoInit = true;
    public bool isAutoDestroy = true;
    /// <summary>
    /// When true and sourceTex is set at Init, the canvas takes the source's size and
    /// canvasWidth/canvasHeight are overwritten with it.
    /// </summary>
    public bool useSourceTexSize = true;
    public int canvasWidth = 256;
    public int canvasHeight = 256;
    public string sortingLayer = "Default";
    public int sortingOrder = 0;
    public Shader paintShader;
    public Shader scribbleShader;
    public Color penColor = Color.white;
    /// <summary>
    /// For DrawColorfulLine, cycled one colour per stamp; empty or null falls back to penColor.
    /// </summary>
    public Color[] paintColorful;

    /// <summary>
    /// Blend settings recorded by CreateMat; ClickDraw multiplies by color and alpha, drops pixels
    /// under cutoff, and treats One/Zero as replace.
    /// </summary>
    private class MatInfo
    {
        public Color color;
        public UnityEngine.Rendering.BlendMode src;
        public UnityEngine.Rendering.BlendMode dst;
        public float alpha;
        public float cutoff;
    }

    // Which painter owns a render texture, so a canvas can be stamped onto another one.
    private static ConditionalWeakTable<RenderTexture, RenderTexturePainter> s_painters = new ConditionalWeakTable<RenderTexture, RenderTexturePainter>();
    // The blend settings of the materials made by CreateMat.
    private static ConditionalWeakTable<Material, MatInfo> s_matInfos = new ConditionalWeakTable<Material, MatInfo>();

    private bool m_isInited;
    public bool isInited
    {
        get { return m_isInited; }
    }

    private RenderTexture m_renderTexture;
    /// <summary>
    /// Flushes first, so a reader always gets the latest strokes; null before Init and after
    /// Dispose.
    /// </summary>
    public RenderTexture renderTexture
    {
        get
        {
            flush();
            return m_renderTexture;
        }
    }

    private Material m_canvasMat;
    public Material canvasMat
    {
        get { return m_canvasMat; }
    }

    private int m_width;
    private int m_height;
    /// <summary>
    /// Index y * m_width + x, with y = 0 at the bottom; the canvas tint and alpha are never stored
    /// here.
    /// </summary>
    private Color[] m_pixels;
    private Texture2D m_canvasTex;
    /// <summary>
    /// Set by any change to pixels, tint or alpha; flush does nothing while it is false.
    /// </summary>
    private bool m_dirty;
    private float m_canvasAlpha = 1f;
    private Color m_canvasColor = Color.white;

    private Texture2D m_cachedSource;
    private Color[] m_sourcePixels;
    private int m_sourceW;
    private int m_sourceH;

    private Texture2D m_cachedPen;
    private Color[] m_penPixels;
    private int m_penW;
    private int m_penH;

    // Outside this pixel box the canvas is transparent (the box covers all when it was filled).
    private int m_boxMinX;
    private int m_boxMinY;
    /// <summary>
    /// The box is empty while max is below min, as after Init and clearCanvas.
    /// </summary>
    private int m_boxMaxX = -1;
    private int m_boxMaxY = -1;

    private bool m_hasLastPoint;
    private Vector2 m_lastPoint;
    /// <summary>
    /// Advances once per stamp of a colourful line; Init resets it.
    /// </summary>
    private int m_colorIndex;

    void Awake()
    {
        // A copy made by Instantiate starts without a canvas of its own.
        m_isInited = false;
        m_renderTexture = null;
        m_canvasMat = null;
        m_canvasTex = null;
        m_pixels = null;
        m_cachedSource = null;
        m_cachedPen = null;
    }

    void Start()
    {
        if (isAutoInit && !m_isInited)
        {
            Init();
        }
    }

    /// <summary>
    /// With isAutoDestroy false the owner must call Dispose to free the textures and material.
    /// </summary>
    void OnDestroy()
    {
        if (isAutoDestroy)
        {
            Dispose();
        }
    }

    /// <summary>
    /// Makes the canvas (canvasWidth x canvasHeight, or the source size) and clears it.
    /// </summary>
    public void Init()
    {
        // A second Init frees the old canvas and rereads every setting, so it also applies a
        // changed size, type or shader.
        if (m_isInited)
        {
            Dispose();
        }

        if (useSourceTexSize && sourceTex != null)
        {
            m_width = sourceTex.width;
            m_height = sourceTex.height;
        }
        else
        {
            m_width = canvasWidth;
            m_height = canvasHeight;
        }
        // Zero or negative sizes become 1 x 1, since the textures below need positive sizes.
        if (m_width < 1) m_width = 1;
        if (m_height < 1) m_height = 1;
        canvasWidth = m_width;
        canvasHeight = m_height;

        // The new array is already transparent; the box is emptied so clearCanvas has nothing old
        // to wipe.
        m_pixels = new Color[m_width * m_height];
        m_boxMinX = 0;
        m_boxMinY = 0;
        m_boxMaxX = -1;
        m_boxMaxY = -1;
        m_canvasTex = new Texture2D(m_width, m_height, TextureFormat.ARGB32, false);
        m_renderTexture = new RenderTexture(m_width, m_height, 0);
        // Lets ClickDraw find this painter when its render texture is used as a target or pen.
        s_painters.AddOrUpdate(m_renderTexture, this);

        Shader shader = isLineType() ? paintShader : scribbleShader;
        // Made through CreateMat, so it also carries a normal alpha blend for ClickDraw.
        m_canvasMat = CreateMat(shader, Color.white, UnityEngine.Rendering.BlendMode.SrcAlpha, UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha, 1f, 0f);
        if (sourceTex != null)
        {
            m_canvasMat.SetTexture("_SourceTex", sourceTex);
        }
        m_canvasMat.SetTexture("_RenderTex", m_renderTexture);

        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer == null)
        {
            meshRenderer = gameObject.AddComponent<MeshRenderer>();
        }
        if (!string.IsNullOrEmpty(sortingLayer))
        {
            meshRenderer.sortingLayerName = sortingLayer;
        }
        meshRenderer.sortingOrder = sortingOrder;

        m_canvasAlpha = 1f;
        m_canvasColor = Color.white;
        m_hasLastPoint = false;
        m_colorIndex = 0;
        m_isInited = true;

        // The source is cached before clearCanvas, which fills from it when erasing; m_isInited is
        // already true because flush skips an uninitialised canvas.
        cacheSource();
        clearCanvas();
        flush();
    }

    /// <summary>
    /// Frees the canvas; Init makes a new one.
    /// </summary>
    public void Dispose()
    {
        if (!m_isInited)
            return;

        m_isInited = false;
        // Unregistered before the texture is destroyed, so ClickDraw can no longer reach this
        // painter through it.
        s_painters.Remove(m_renderTexture);
        Destroy(m_renderTexture);
        Destroy(m_canvasTex);
        Destroy(m_canvasMat);
        m_renderTexture = null;
        m_canvasTex = null;
        m_canvasMat = null;
        m_pixels = null;
        m_hasLastPoint = false;
    }

    public void SetPenColor(Color color)
    {
        penColor = color;
    }

    /// <summary>
    /// Tints the whole canvas.
    /// </summary>
    public void SetCanvasColor(Color color)
    {
        // Applied at output by visiblePixel, so it also colours what ClickDraw copies from this
        // canvas.
        m_canvasColor = color;
        m_dirty = true;
    }

    /// <summary>
    /// Fades the whole canvas (1 opaque, 0 invisible) without changing what is painted.
    /// </summary>
    public void SetCanvasAlpha(float alpha)
    {
        m_canvasAlpha = alpha;
        m_dirty = true;
    }

    public void SetIsEraser(bool eraser)
    {
        isEraser = eraser;
    }

    /// <summary>
    /// The picture later strokes reveal.
    /// </summary>
    public void SetSourceTexture(Texture2D tex)
    {
        // Pixels already revealed keep their colours; only later stamps and resets read the new
        // picture.
        sourceTex = tex;
        if (m_canvasMat != null && tex != null)
        {
            m_canvasMat.SetTexture("_SourceTex", tex);
        }
        cacheSource();
    }

    /// <summary>
    /// Continues the stroke to the canvas point under screenPos, stamping the pen along the way.
    /// </summary>
    public void Drawing(Vector3 screenPos, Camera camera = null)
    {
        if (!m_isInited)
            return;

        Vector2 point = screenToPixel(screenPos, camera);
        if (m_hasLastPoint)
        {
            // Stamps are a quarter of the pen width apart, at least one pixel. With the 32-pixel
            // pen at scale 1 the spacing is 8: a 20-pixel move stamps at 8 and 16, then at the end
            // point since 16 < 20.
            float spacing = System.Math.Max(1f, stampWidth() * 0.25f);
            float dx = point.x - m_lastPoint.x;
            float dy = point.y - m_lastPoint.y;
            float dist = (float)System.Math.Sqrt(dx * dx + dy * dy);
            // A zero-length move gives no steps and no final stamp, so holding still adds nothing
            // and never divides by zero.
            int steps = (int)(dist / spacing);
            for (int i = 1; i <= steps; i++)
            {
                float t = i * spacing / dist;
                stamp(new Vector2(m_lastPoint.x + dx * t, m_lastPoint.y + dy * t));
            }
            if (steps * spacing < dist)
            {
                stamp(point);
            }
        }
        else
        {
            stamp(point);
        }
        // Nothing is flushed here; the pixels are only marked dirty.
        m_lastPoint = point;
        m_hasLastPoint = true;
        m_dirty = true;
    }

    /// <summary>
    /// Ends the stroke; the next Drawing starts a new one.
    /// </summary>
    public void EndDraw()
    {
        // Publishing here puts the finished stroke on renderTexture without waiting for a read.
        m_hasLastPoint = false;
        flush();
    }

    /// <summary>
    /// Clears the canvas: transparent, or the whole source when erasing a Scribble/Makeup canvas.
    /// </summary>
    public void ResetCanvas()
    {
        if (!m_isInited)
            return;
        // Marks the canvas dirty but does not flush.
        clearCanvas();
        m_hasLastPoint = false;
    }

    /// <summary>
    /// Stamps pen (a texture, or another painter's renderTexture) centred on the canvas point under
    /// screenPos, onto target or this canvas. A painter's canvas keeps its size and orientation in
    /// the world. The blend comes from drawMat when CreateMat made it (One/Zero replaces).
    /// </summary>
    public void ClickDraw(Vector3 screenPos, Camera camera, Texture pen, Material drawMat, RenderTexture target = null)
    {
        // When target is given the work goes to the painter that owns it, not to this one; a
        // render texture no painter made leaves the call doing nothing.
        RenderTexturePainter dest = this;
        if (target != null && !s_painters.TryGetValue(target, out dest))
            return;
        if (!dest.m_isInited || pen == null)
            return;

        MatInfo info = null;
        if (drawMat != null)
        {
            s_matInfos.TryGetValue(drawMat, out info);
        }
        // In replace mode stamped pixels overwrite the canvas, transparent ones included; any
        // other material, or one CreateMat did not make, composites over it.
        bool replace = info != null && info.src == UnityEngine.Rendering.BlendMode.One && info.dst == UnityEngine.Rendering.BlendMode.Zero;

        Vector2 anchor = dest.screenToPixel(screenPos, camera);

        RenderTexturePainter owner = null;
        RenderTexture penRT = pen as RenderTexture;
        if (penRT != null)
        {
            // A painter's pen is read from its pixel array through visiblePixel, so its tint and
            // alpha apply even if it has not been flushed.
            s_painters.TryGetValue(penRT, out owner);
        }

        int srcW;
        int srcH;
        Color[] srcPixels = null;
        // Source coordinate of dest pixel (x, y) = origin + x * stepX + y * stepY.
        Vector2 origin;
        Vector2 stepX;
        Vector2 stepY;
        if (owner != null)
        {
            if (!owner.m_isInited)
                return;
            srcW = owner.m_width;
            srcH = owner.m_height;
            // Moves the pen painter's centre to the world point under the anchor; the map from
            // dest pixels to its pixels is affine, so one step in x and y is enough. With equal
            // scale and rotation, a 100 x 100 pen and anchor (70, 40), origin is (-19.5, 10.5) and
            // dest pixel (20, 0) reads pen pixel (0, 10).
            Vector3 shift = owner.transform.position - dest.pixelToWorld(anchor);
            origin = owner.worldToPixel(dest.pixelToWorld(new Vector2(0.5f, 0.5f)) + shift);
            Vector2 px = owner.worldToPixel(dest.pixelToWorld(new Vector2(1.5f, 0.5f)) + shift);
            Vector2 py = owner.worldToPixel(dest.pixelToWorld(new Vector2(0.5f, 1.5f)) + shift);
            stepX = new Vector2(px.x - origin.x, px.y - origin.y);
            stepY = new Vector2(py.x - origin.x, py.y - origin.y);
        }
        else
        {
            Texture2D penTex2D = pen as Texture2D;
            if (penTex2D == null)
                return;
            srcW = penTex2D.width;
            srcH = penTex2D.height;
            srcPixels = readPixels(penTex2D);
            // A texture pen is unscaled and centred on the anchor. A 32-wide pen at anchor x 100
            // gives origin.x -83.5, covering dest columns 84 to 115.
            origin = new Vector2(0.5f - anchor.x + srcW * 0.5f, 0.5f - anchor.y + srcH * 0.5f);
            stepX = new Vector2(1f, 0f);
            stepY = new Vector2(0f, 1f);
        }

        // Only the part of dest that the painted part of the source lands on is visited.
        int minX = 0;
        int minY = 0;
        int maxX = dest.m_width - 1;
        int maxY = dest.m_height - 1;
        // Texture pens and replace mode visit the whole dest; the bounds check in the loop skips
        // what the pen misses.
        if (owner != null && !replace)
        {
            // A pen canvas with nothing painted would only add transparent pixels.
            if (owner.m_boxMaxX < owner.m_boxMinX)
                return;
            // Inverts the 2 x 2 map to place the four corners of the pen's painted box on dest,
            // using max + 1 for the far pixel edge, and widens the result by a pixel for rounding;
            // a zero determinant keeps the whole canvas.
            float det = stepX.x * stepY.y - stepY.x * stepX.y;
            if (det != 0f)
            {
                float bx0 = float.MaxValue, by0 = float.MaxValue, bx1 = float.MinValue, by1 = float.MinValue;
                for (int c = 0; c < 4; c++)
                {
                    float u = (c % 2 == 0 ? owner.m_boxMinX : owner.m_boxMaxX + 1) - origin.x;
                    float v = (c / 2 == 0 ? owner.m_boxMinY : owner.m_boxMaxY + 1) - origin.y;
                    float dx = (u * stepY.y - v * stepY.x) / det;
                    float dy = (v * stepX.x - u * stepX.y) / det;
                    bx0 = System.Math.Min(bx0, dx);
                    by0 = System.Math.Min(by0, dy);
                    bx1 = System.Math.Max(bx1, dx);
                    by1 = System.Math.Max(by1, dy);
                }
                minX = System.Math.Max(minX, (int)System.Math.Floor(bx0) - 1);
                minY = System.Math.Max(minY, (int)System.Math.Floor(by0) - 1);
                maxX = System.Math.Min(maxX, (int)System.Math.Ceiling(bx1) + 1);
                maxY = System.Math.Min(maxY, (int)System.Math.Ceiling(by1) + 1);
            }
        }
        if (maxX < minX || maxY < minY)
            return;
        // The visited region is added whole, so the box may be larger than what actually changed.
        dest.growBox(minX, minY, maxX, maxY);

        for (int y = minY; y <= maxY; y++)
        {
            for (int x = minX; x <= maxX; x++)
            {
                float fx = origin.x + stepX.x * x + stepY.x * y;
                float fy = origin.y + stepX.y * x + stepY.y * y;
                // Checked before the cast because int conversion truncates toward zero and would
                // turn -0.5 into column 0.
                if (fx < 0f || fy < 0f)
                    continue;
                int sx = (int)fx;
                int sy = (int)fy;
                if (sx >= srcW || sy >= srcH)
                    continue;

                Color s = owner != null ? owner.visiblePixel(sy * srcW + sx) : srcPixels[sy * srcW + sx];
                if (info != null)
                {
                    s = new Color(s.r * info.color.r, s.g * info.color.g, s.b * info.color.b, s.a * info.alpha);
                    // Pixels under the cutoff leave dest untouched, in replace mode too.
                    if (s.a < info.cutoff)
                        continue;
                }

                int i = y * dest.m_width + x;
                dest.m_pixels[i] = replace ? s : over(s, dest.m_pixels[i]);
            }
        }
        // Marked dirty only; dest publishes on its next flush.
        dest.m_dirty = true;
    }

    /// <summary>
    /// A material for stamping with ClickDraw, with the given blend factors, colour, alpha and
    /// alpha cutoff.
    /// </summary>
    public Material CreateMat(Shader shader, Color color, UnityEngine.Rendering.BlendMode src, UnityEngine.Rendering.BlendMode dst, float alpha, float cutoff)
    {
        // ClickDraw composites on the CPU from the recorded values and never renders with the
        // shader; the caller owns the material, and its table entry goes with it.
        Material mat = new Material(shader);
        MatInfo info = new MatInfo();
        info.color = color;
        info.src = src;
        info.dst = dst;
        info.alpha = alpha;
        info.cutoff = cutoff;
        s_matInfos.AddOrUpdate(mat, info);
        return mat;
    }

    #region canvas

    private bool isLineType()
    {
        return paintType == PaintType.DrawLine || paintType == PaintType.DrawColorfulLine;
    }

    private void clearCanvas()
    {
        // Only the box is wiped, since everything outside it is already transparent.
        bool fillSource = isEraser && !isLineType();
        for (int y = System.Math.Max(0, m_boxMinY); y <= System.Math.Min(m_height - 1, m_boxMaxY); y++)
        {
            for (int x = System.Math.Max(0, m_boxMinX); x <= System.Math.Min(m_width - 1, m_boxMaxX); x++)
            {
                m_pixels[y * m_width + x] = new Color(0f, 0f, 0f, 0f);
            }
        }
        m_boxMinX = 0;
        m_boxMinY = 0;
        m_boxMaxX = -1;
        m_boxMaxY = -1;
        if (fillSource)
        {
            // Erasing a reveal canvas starts from the full picture, so the eraser takes it away.
            for (int y = 0; y < m_height; y++)
            {
                for (int x = 0; x < m_width; x++)
                {
                    m_pixels[y * m_width + x] = sourceAt(x, y);
                }
            }
            growBox(0, 0, m_width - 1, m_height - 1);
        }
        m_dirty = true;
    }

    private void growBox(int minX, int minY, int maxX, int maxY)
    {
        // An empty box is replaced outright instead of merged with its -1 bounds.
        if (m_boxMaxX < m_boxMinX)
        {
            m_boxMinX = minX;
            m_boxMinY = minY;
            m_boxMaxX = maxX;
            m_boxMaxY = maxY;
            return;
        }
        m_boxMinX = System.Math.Min(m_boxMinX, minX);
        m_boxMinY = System.Math.Min(m_boxMinY, minY);
        m_boxMaxX = System.Math.Max(m_boxMaxX, maxX);
        m_boxMaxY = System.Math.Max(m_boxMaxY, maxY);
    }

    private Color visiblePixel(int index)
    {
        Color c = m_pixels[index];
        // Tint and fade multiply at output only, so SetCanvasAlpha(0) followed by
        // SetCanvasAlpha(1) brings everything back.
        return new Color(c.r * m_canvasColor.r, c.g * m_canvasColor.g, c.b * m_canvasColor.b, c.a * m_canvasColor.a * m_canvasAlpha);
    }

    /// <summary>
    /// Publishes the painted pixels to renderTexture.
    /// </summary>
    private void flush()
    {
        if (!m_isInited || !m_dirty)
            return;
        // Writes every pixel regardless of the box, then Apply uploads and Blit copies into the
        // render texture.
        for (int y = 0; y < m_height; y++)
        {
            for (int x = 0; x < m_width; x++)
            {
                m_canvasTex.SetPixel(x, y, visiblePixel(y * m_width + x));
            }
        }
        m_canvasTex.Apply();
        Graphics.Blit(m_canvasTex, m_renderTexture);
        m_dirty = false;
    }

    private static Color over(Color s, Color d)
    {
        // Source-over on straight colours. White at alpha 0.5 over opaque black gives outA 1, k
        // 0.5 and red 0.5.
        float outA = s.a + d.a * (1f - s.a);
        if (outA <= 0f)
            return new Color(0f, 0f, 0f, 0f);
        float k = d.a * (1f - s.a);
        return new Color((s.r * s.a + d.r * k) / outA, (s.g * s.a + d.g * k) / outA, (s.b * s.a + d.b * k) / outA, outA);
    }

    private static Color[] readPixels(Texture2D tex)
    {
        int w = tex.width;
        int h = tex.height;
        Color[] pixels = new Color[w * h];
        for (int y = 0; y < h; y++)
        {
            for (int x = 0; x < w; x++)
            {
                pixels[y * w + x] = tex.GetPixel(x, y);
            }
        }
        return pixels;
    }

    private void cacheSource()
    {
        // Rereads only when the texture object changes; edits to the same texture's pixels are not
        // picked up.
        if (sourceTex == m_cachedSource && (m_sourcePixels != null || sourceTex == null))
            return;
        m_cachedSource = sourceTex;
        if (sourceTex != null)
        {
            m_sourceW = sourceTex.width;
            m_sourceH = sourceTex.height;
            m_sourcePixels = readPixels(sourceTex);
        }
        else
        {
            m_sourcePixels = null;
        }
    }

    /// <summary>
    /// The source picture stretched over the canvas; white without one.
    /// </summary>
    private Color sourceAt(int x, int y)
    {
        if (m_sourcePixels == null || m_sourceW < 1 || m_sourceH < 1)
            return Color.white;
        // Nearest sampling by integer scaling: a 512-wide source on a 256-wide canvas gives column
        // 20 for canvas x 10.
        int sx = x * m_sourceW / m_width;
        int sy = y * m_sourceH / m_height;
        return m_sourcePixels[sy * m_sourceW + sx];
    }

    #endregion

    #region pen

    private void cachePen()
    {
        // The pen is reread when penTex is swapped, including back to null for the round pen.
        if (penTex == m_cachedPen && m_penPixels != null)
            return;
        m_cachedPen = penTex;
        if (penTex != null)
        {
            m_penW = penTex.width;
            m_penH = penTex.height;
            m_penPixels = readPixels(penTex);
        }
        else
        {
            // A round pen with a hard edge.
            m_penW = DEFAULT_PEN_SIZE;
            m_penH = DEFAULT_PEN_SIZE;
            m_penPixels = new Color[m_penW * m_penH];
            float r = DEFAULT_PEN_SIZE * 0.5f;
            for (int y = 0; y < m_penH; y++)
            {
                for (int x = 0; x < m_penW; x++)
                {
                    // Distances are measured from pixel centres; with size 32 the radius is 16 and
                    // a pixel is opaque when its centre lies within it.
                    float dx = x + 0.5f - r;
                    float dy = y + 0.5f - r;
                    m_penPixels[y * m_penW + x] = dx * dx + dy * dy <= r * r ? Color.white : new Color(1f, 1f, 1f, 0f);
                }
            }
        }
    }

    private float stampWidth()
    {
        cachePen();
        return m_penW * brushScale;
    }

    private Color lineColor()
    {
        // Called once per stamp, so a colourful line changes colour every stamp, about each
        // quarter pen width.
        if (paintType == PaintType.DrawColorfulLine && paintColorful != null && paintColorful.Length > 0)
        {
            Color c = paintColorful[m_colorIndex % paintColorful.Length];
            m_colorIndex++;
            return c;
        }
        return penColor;
    }

    /// <summary>
    /// One pen print centred on a canvas point.
    /// </summary>
    private void stamp(Vector2 center)
    {
        cachePen();
        float w = System.Math.Max(1f, m_penW * brushScale);
        float h = System.Math.Max(1f, m_penH * brushScale);
        float left = center.x - w * 0.5f;
        float bottom = center.y - h * 0.5f;
        int x0 = System.Math.Max(0, (int)System.Math.Floor(left));
        int y0 = System.Math.Max(0, (int)System.Math.Floor(bottom));
        // The rounded-up far edge may reach one pixel past the pen; the fx and fy checks below
        // skip it.
        int x1 = System.Math.Min(m_width - 1, (int)System.Math.Ceiling(left + w));
        int y1 = System.Math.Min(m_height - 1, (int)System.Math.Ceiling(bottom + h));
        bool reveal = !isLineType();
        Color line = lineColor();
        if (!isEraser)
        {
            // Erasing only lowers alpha, so it never needs the box to grow.
            growBox(x0, y0, x1, y1);
        }

        for (int y = y0; y <= y1; y++)
        {
            // Maps the canvas pixel centre into the pen and picks the nearest pen pixel.
            float fy = (y + 0.5f - bottom) / h;
            if (fy < 0f || fy >= 1f)
                continue;
            int py = (int)(fy * m_penH);
            for (int x = x0; x <= x1; x++)
            {
                float fx = (x + 0.5f - left) / w;
                if (fx < 0f || fx >= 1f)
                    continue;
                int px = (int)(fx * m_penW);
                Color pen = m_penPixels[py * m_penW + px];
                if (pen.a <= 0f)
                    continue;

                int i = y * m_width + x;
                Color d = m_pixels[i];
                if (isEraser)
                {
                    // Colour is kept and alpha scaled: a pen pixel of alpha 0.5 halves what is
                    // there.
                    m_pixels[i] = new Color(d.r, d.g, d.b, d.a * (1f - pen.a));
                }
                else if (reveal)
                {
                    // Reveal paints the source colour at this canvas pixel, faded by the pen's
                    // alpha.
                    Color s = sourceAt(x, y);
                    m_pixels[i] = over(new Color(s.r, s.g, s.b, s.a * pen.a), d);
                }
                else
                {
                    m_pixels[i] = over(new Color(line.r, line.g, line.b, line.a * pen.a), d);
                }
            }
        }
    }

    #endregion

    #region mapping

    /// <summary>
    /// The canvas point (in pixels, origin bottom left) under a screen point.
    /// </summary>
    private Vector2 screenToPixel(Vector3 screenPos, Camera camera)
    {
        Camera cam = camera != null ? camera : Camera.main;
        Vector3 world;
        if (cam != null)
        {
            // The depth passed is the canvas's z offset from the camera, so the screen point is
            // projected onto the canvas plane; without any camera screenPos is taken as a world
            // point.
            world = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, transform.position.z - cam.transform.position.z));
        }
        else
        {
            world = screenPos;
        }
        return worldToPixel(world);
    }

    private Vector2 worldToPixel(Vector3 world)
    {
        Vector3 local = transform.InverseTransformPoint(world);
        // Includes the transform's scale and rotation. On a 256 x 256 canvas, local (0, 0) is
        // pixel (128, 128) and local x -1.28 is column 0.
        return new Vector2(local.x * PIXELS_PER_UNIT + m_width * 0.5f, local.y * PIXELS_PER_UNIT + m_height * 0.5f);
    }

    private Vector3 pixelToWorld(Vector2 pixel)
    {
        // The inverse of worldToPixel, used by ClickDraw to carry dest pixels into the pen
        // painter's space.
        Vector3 local = new Vector3((pixel.x - m_width * 0.5f) / PIXELS_PER_UNIT, (pixel.y - m_height * 0.5f) / PIXELS_PER_UNIT, 0f);
        return transform.TransformPoint(local);
    }

    #endregion
}
