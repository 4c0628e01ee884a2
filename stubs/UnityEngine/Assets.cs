// Part of the Unity engine stand-in: Resources.Load (text assets from files, blank placeholders
// for art), TextAsset, Material, Texture, Sprite and the render/physics/effect
// components (Renderer, MeshRenderer, MeshFilter, Collider, BoxCollider, Collision,
// ParticleSystem). Nothing is drawn and there is no physics engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> s_Placeholders = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// A TextAsset from Resources/&lt;path&gt;.* beside the running assembly (null when there is no
        /// such file); for art a blank placeholder named after the path's last part, the same one for
        /// the same path. A placeholder GameObject is a prefab (not in the scene) with a MeshFilter
        /// and a MeshRenderer with a blank Material.
        /// </summary>
        private static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                TextAsset text = LoadText(path);
                if (text != null || type == typeof(TextAsset))
                {
                    return text;
                }
                type = typeof(GameObject);
            }
            lock (s_Placeholders)
            {
                if (s_Placeholders.TryGetValue((path, type), out Object cached) && Object.IsAlive(cached))
                {
                    return cached;
                }
                string last = path.Substring(path.LastIndexOf('/') + 1);
                Object asset = MakePlaceholder(last, type);
                s_Placeholders[(path, type)] = asset;
                return asset;
            }
        }

        private static Object MakePlaceholder(string name, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(false, name);
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();
                if (type == typeof(GameObject))
                {
                    return go;
                }
                return go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }

        private static TextAsset LoadText(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string[] found = Directory.GetFiles(dir, file + ".*");
            Array.Sort(found, StringComparer.Ordinal);
            foreach (string candidate in found)
            {
                if (Path.GetFileNameWithoutExtension(candidate) == file && !candidate.EndsWith(".meta"))
                {
                    return new TextAsset(File.ReadAllBytes(candidate)) { name = file };
                }
            }
            return null;
        }

        internal static void ClearCache()
        {
            lock (s_Placeholders)
            {
                s_Placeholders.Clear();
            }
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        /// <summary>UTF-8, a leading byte order mark dropped.</summary>
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    /// <summary>Keeps whatever is set on it so callers can read it back.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material()
        {
            m_Props["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            m_Props = new Dictionary<string, object>(source.m_Props);
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            name = source.name;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Vector2 mainTextureOffset { get; set; } = new Vector2(0f, 0f);

        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        private T Get<T>(string key, T fallback)
        {
            return m_Props.TryGetValue(key, out object value) && value is T t ? t : fallback;
        }

        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { return Get(name, new Color(0f, 0f, 0f, 0f)); }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        private Material m_Material;

        /// <summary>This renderer's own material (made blank on first use).</summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material();
                }
                return m_Material;
            }
        }

        internal override void OnCopied()
        {
            if (m_Material != null)
            {
                m_Material = new Material(m_Material);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }

    /// <summary>What an OnCollisionEnter message carries; callers make it with the other object.</summary>
    public class Collision
    {
        private readonly GameObject m_GameObject;

        public Collision(GameObject other)
        {
            m_GameObject = other;
        }

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

    }

    /// <summary>Plays nothing; only its state is kept.</summary>
    public class ParticleSystem : Component
    {
        private bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }

        /// <summary>With the particle systems below it, as in Unity.</summary>
        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.m_Playing = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.m_Playing = false;
            }
        }

        public void Clear()
        {
        }
    }
}
