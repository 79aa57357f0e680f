// Stand-in for the Unity engine: cameras, renderers, sprites, textures, materials, movies, GUI
// textures and the UI graphics the scripts touch. Rendering data only: nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor = Color.black;

        // The enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.LiveObjects())
                    if (go.tag == "MainCamera" && go.GetComponent<Camera>() is Camera cam && cam.isActiveAndEnabled) return cam;
                return null;
            }
        }

        // Orthographic projection: the screen's height spans twice orthographicSize.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Renderer : Component
    {
        static Material defaultMaterial;
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        Material shared;
        bool instanced;

        public Material sharedMaterial
        {
            get { return shared ?? (shared = defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("Sprites/Default")))); }
            set { shared = value; instanced = false; }
        }

        // The renderer's own copy, made on first use.
        public Material material
        {
            get
            {
                if (!instanced) { shared = new Material(sharedMaterial); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }

        /// <summary>
        /// A MeshRenderer's bounds are an empty box at the position; Unity bounds the renderer's
        /// mesh.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(sprite.rect.width / sprite.pixelsPerUnit * s.x),
                    Math.Abs(sprite.rect.height / sprite.pixelsPerUnit * s.y), 0));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component { }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    // A movie plays from Play on.
    public class MovieTexture : Texture
    {
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true after Play even when loop is off; in Unity a movie that does not
        /// loop stops at its end.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The pivot argument is ignored, and SpriteRenderer bounds are centred on the position;
        /// Unity places the sprite by its pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture ? texture.name : string.Empty };
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name gives a shader, made on first request and then kept; Unity returns null for
            // a shader it cannot find.
            if (!shaders.TryGetValue(name, out Shader shader)) shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : string.Empty; }
        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
            foreach (KeyValuePair<string, float> p in source.floats) floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in source.textures) textures[p.Key] = p.Value;
        }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture value) ? value : null;
    }

    // A full-screen overlay texture: its colour and its rectangle in pixels.
    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }
}

namespace UnityEngine.UI
{
    public class MaskableGraphic : Behaviour
    {
        public Material material;
    }

    public class Text : MaskableGraphic { }
}
