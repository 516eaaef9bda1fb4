/*
 * Stands in for the Unity engine: what the scripts set on renderers, materials, cameras and the
 * UI. Nothing is drawn; a renderer is visible while an enabled camera's view holds it.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        bool instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // the renderer's own instance of its material
        public Material material
        {
            get
            {
                if (!instanced && shared != null)
                {
                    shared = new Material(shared);
                    instanced = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                instanced = false;
            }
        }

        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy)
                    return false;
                // Only the transform's position is tested against each orthographic view, unlike
                // Unity, which tests the renderer's bounds. A sprite with its centre outside the
                // view but an edge inside counts as hidden here.
                Vector3 p = transform.position;
                foreach (GameObject go in Engine.objects)
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam == null || !cam.enabled || !go.activeInHierarchy || (cam.cullingMask & (1 << gameObject.layer)) == 0)
                        continue;
                    Vector3 c = go.transform.position;
                    float halfWidth = cam.orthographicSize * Screen.width / Screen.height;
                    if (Mathf.Abs(p.x - c.x) <= halfWidth && Mathf.Abs(p.y - c.y) <= cam.orthographicSize)
                        return true;
                }
                return false;
            }
        }

        internal override void OnCopied()
        {
            instanced = false;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Vector2 size { get; set; }
        public bool flipX { get; set; }
    }

    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
        static readonly List<Shader> made = new List<Shader>();
        static readonly List<string> properties = new List<string>();

        public Shader(string name)
        {
            this.name = name;
            made.Add(this);
        }

        public static Shader Find(string name)
        {
            // Only shaders built with this stub's constructor are found, unlike Unity, which looks
            // up the shaders in the project.
            return made.Find(s => s.name == name && s != null);
        }

        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name))
                properties.Add(name);
            return properties.IndexOf(name);
        }

        internal static string NameOf(int nameID)
        {
            return properties[nameID];
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }

        public Shader shader { get; private set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);
        public Vector2 mainTextureOffset { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            colors[Shader.PropertyToID(name)] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(Shader.PropertyToID(name), out Color value) ? value : new Color(0, 0, 0, 0);
        }

        public void SetFloat(int nameID, float value)
        {
            floats[nameID] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(Shader.PropertyToID(name), out float value) ? value : 0f;
        }

        public override string ToString()
        {
            string text = name + " (color " + color + ", texture scale " + mainTextureScale + ", offset " + mainTextureOffset;
            foreach (KeyValuePair<int, float> f in floats)
                text += ", " + Shader.NameOf(f.Key) + " " + f.Value;
            return text + ")";
        }
    }

    public enum CameraClearFlags
    {
        SolidColor = 2,
        Depth = 3
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.SolidColor;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen flag is ignored and the size changes at once, whereas Unity applies a
            // new resolution when the current frame ends.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 sizeDelta { get; set; }

        // anchors that meet in a point: the size is sizeDelta
        public Rect rect
        {
            get { return new Rect { width = sizeDelta.x, height = sizeDelta.y }; }
        }
    }
}

namespace UnityEngine.UI
{
    public class Canvas : Behaviour
    {
    }

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public Material material { get; set; }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}
