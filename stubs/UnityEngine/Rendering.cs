// Plain stand-in for the Unity engine (renders nothing): renderers, materials, textures, sprites, fonts, text meshes,
// cameras and the quality/system settings src reads. Values are held so that the game logic sees what it set;
// cameras do their projection maths from their transform, and textures hold real pixels (PNG in and out through the BigGustave package).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BigGustave;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public int sortingOrder;
        public string sortingLayerName = "Default";
        // the mesh's own box; a unit cube unless the scene gives the real mesh size
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
        // renderers that have their own material copies; kept outside the fields so that a copy made by
        // Instantiate (which copies an engine component's fields) makes its own copies again, as in the engine
        static readonly ConditionalWeakTable<Renderer, object> s_Instanced = new ConditionalWeakTable<Renderer, object>();
        bool _instanced
        {
            get => s_Instanced.TryGetValue(this, out _);
            set { if (value) s_Instanced.AddOrUpdate(this, null); else s_Instanced.Remove(this); }
        }

        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }

        // like the engine: the first read gives this renderer its own copies of the shared materials
        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    Material[] own = new Material[sharedMaterials.Length];
                    for (int i = 0; i < own.Length; i++) own[i] = sharedMaterials[i] != null ? new Material(sharedMaterials[i]) : null;
                    sharedMaterials = own;
                    _instanced = true;
                }
                return (Material[])sharedMaterials.Clone();
            }
            set { sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; _instanced = true; }
        }

        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; _instanced = true; }
        }

        protected virtual Bounds GetLocalBounds() => localBounds;

        // world axis-aligned box of the local box carried through the transform and its parents
        public Bounds bounds
        {
            get
            {
                Bounds lb = GetLocalBounds();
                Vector3 c = lb.center, e = lb.extents;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = new Vector3(c.x + ((i & 1) == 0 ? -e.x : e.x), c.y + ((i & 2) == 0 ? -e.y : e.y), c.z + ((i & 4) == 0 ? -e.z : e.z));
                    for (Transform t = transform; t != null; t = t.parent)
                        p = t.localRotation * Vector3.Scale(p, t.localScale) + t.localPosition;
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                Bounds b = new Bounds();
                b.SetMinMax(min, max);
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        protected override Bounds GetLocalBounds() => sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            lock (_ids)
            {
                if (!_ids.TryGetValue(name, out int id)) { id = _ids.Count + 1; _ids[name] = id; }
                return id;
            }
        }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        readonly Dictionary<int, Texture> _textures = new Dictionary<int, Texture>();
        readonly Dictionary<int, Vector2> _offsets = new Dictionary<int, Vector2>();
        readonly Dictionary<int, Matrix4x4> _matrices = new Dictionary<int, Matrix4x4>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _colors = new Dictionary<int, Color>(source._colors);
            _floats = new Dictionary<int, float>(source._floats);
            _textures = new Dictionary<int, Texture>(source._textures);
            _offsets = new Dictionary<int, Vector2>(source._offsets);
            _matrices = new Dictionary<int, Matrix4x4>(source._matrices);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => _colors[id] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int id) => _colors.TryGetValue(id, out Color c) ? c : Color.white;
        public void SetFloat(string name, float value) => _floats[Shader.PropertyToID(name)] = value;
        public float GetFloat(string name) => _floats.TryGetValue(Shader.PropertyToID(name), out float f) ? f : 0f;
        public void SetTexture(string name, Texture value) => _textures[Shader.PropertyToID(name)] = value;
        public void SetTextureOffset(string name, Vector2 value) => _offsets[Shader.PropertyToID(name)] = value;
        public Vector2 GetTextureOffset(string name) => _offsets.TryGetValue(Shader.PropertyToID(name), out Vector2 v) ? v : Vector2.zero;
        public void SetMatrix(string name, Matrix4x4 value) => _matrices[Shader.PropertyToID(name)] = value;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        // coordinates outside the texture repeat, as with the default wrap mode; (0,0) is the bottom-left pixel
        int Index(int x, int y) => ((y % height + height) % height) * width + ((x % width + width) % width);
        public void SetPixel(int x, int y, Color color) => _pixels[Index(x, y)] = color;
        public Color GetPixel(int x, int y) => _pixels[Index(x, y)];
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        /// <summary>
        /// Apply does nothing in this stub. The pixels exist only in this array, and GetPixel and
        /// EncodeToPNG read it directly. In Unity, Apply uploads the changed pixels to the GPU copy
        /// of the texture.
        /// </summary>
        public void Apply() { }

        // the PNG codec is the BigGustave package's; its rows run top to bottom
        public byte[] EncodeToPNG()
        {
            PngBuilder png = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = _pixels[y * width + x];
                    png.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, height - 1 - y);
                }
            return png.Save();
        }

        // data that is no PNG leaves the texture as it was
        public bool LoadImage(byte[] data)
        {
            Png png;
            // This stub decodes only PNG data. Unity's LoadImage also accepts JPG, but here JPG
            // data returns false and the old size and pixels stay.
            try { png = Png.Open(data); }
            catch (Exception) { return false; }
            Color[] pixels = new Color[png.Width * png.Height];
            for (int y = 0; y < png.Height; y++)
                for (int x = 0; x < png.Width; x++)
                {
                    Pixel p = png.GetPixel(x, png.Height - 1 - y);
                    pixels[y * png.Width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            width = png.Width; height = png.Height; _pixels = pixels;
            return true;
        }

        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }          // in pixels from the rect's bottom-left
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }

        public Bounds bounds => new Bounds(
            new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
    }

    public struct CharacterInfo
    {
        public int index;
        public int advance;
        public int size;
        public FontStyle style;
    }

    public class Font : Object
    {
        const int DefaultSize = 16;

        // no glyph tables here: the advance is a fixed share of the size by the letter's rough width class
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int s = size > 0 ? size : DefaultSize;
            float share = ch == ' ' || "il.,;:!|'`I".IndexOf(ch) >= 0 ? 0.28f
                : "mwMW@".IndexOf(ch) >= 0 ? 0.83f
                : char.IsDigit(ch) ? 0.56f
                : char.IsUpper(ch) ? 0.67f : 0.55f;
            if (style == FontStyle.Bold || style == FontStyle.BoldAndItalic) share *= 1.05f;
            info = new CharacterInfo { index = ch, advance = (int)Math.Round(s * share), size = size, style = style };
            // Every character succeeds here, with an estimated advance. Unity returns false for a
            // character that is not yet in the font texture, and RequestCharactersInTexture must
            // add it first.
            return true;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public float characterSize = 1f;
        public int fontSize;
        public FontStyle fontStyle;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // the first active camera tagged "MainCamera", else the first active camera
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    // Unity's Camera.main is null when no enabled camera is tagged MainCamera.
                    // This stub instead falls back to the first enabled camera on an active
                    // object, so a check for a missing main camera gets null only when no such
                    // camera exists at all.
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public int pixelWidth => (int)Math.Round(rect.width * Screen.width);
        public int pixelHeight => (int)Math.Round(rect.height * Screen.height);
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        // half the view height at distance z in front of the camera
        float HalfHeight(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(local.z);
            if (hh == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (2f * hh * aspect), 0.5f + local.y / (2f * hh), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * hh * aspect, (position.y - 0.5f) * 2f * hh, position.z);
            return transform.position + transform.rotation * local;
        }

        Vector3 ScreenToViewport(Vector3 p) => new Vector3(
            pixelWidth > 0 ? (p.x - rect.x * Screen.width) / pixelWidth : 0f,
            pixelHeight > 0 ? (p.y - rect.y * Screen.height) / pixelHeight : 0f, p.z);

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewport(position));

        // starts on the near plane; straight ahead for orthographic cameras, else away from the eye
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewport(position);
            Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, dir);
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// The names and the starting level are fixed in this stub. In Unity, both come from the
        /// project's quality settings.
        /// </summary>
        public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int _level = 5;
        public static int GetQualityLevel() => _level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => _level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public static class SystemInfo
    {
        /// <summary>
        /// These are fixed at true, whatever the host machine supports. In Unity they report the
        /// device's actual hardware.
        /// </summary>
        public static bool supportsAccelerometer = true;
        public static bool supportsGyroscope = true;
        public static bool supportsShadows = true;
    }
}
