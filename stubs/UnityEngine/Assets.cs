// Part of the Unity engine stand-in: Resources.Load (text assets from files, blank placeholders
// for art), TextAsset, Material, Texture, Sprite, Mesh and the render/physics/effect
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

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// A TextAsset from Resources/&lt;path&gt;.* beside the running assembly (null when there is no
        /// such file); for art a blank placeholder named after the path's last part, the same one for
        /// the same path. A placeholder GameObject is a prefab (not in the scene) with a MeshFilter
        /// and a MeshRenderer with a blank Material.
        /// </summary>
        public static Object Load(string path, Type type)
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
                go.AddComponent<MeshFilter>().mesh = new Mesh { name = name };
                go.AddComponent<MeshRenderer>();
                if (type == typeof(GameObject))
                {
                    return go;
                }
                return go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
            }
            if (type == typeof(Sprite))
            {
                return new Sprite { name = name, texture = new Texture2D(1, 1) { name = name } };
            }
            if (type == typeof(Texture))
            {
                type = typeof(Texture2D);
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

        public static void UnloadUnusedAssets()
        {
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text);
        }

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
            name = source.name;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        private T Get<T>(string key, T fallback)
        {
            return m_Props.TryGetValue(key, out object value) && value is T t ? t : fallback;
        }

        public bool HasProperty(string name) { return m_Props.ContainsKey(name); }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.clear); }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { m_Props[name] = (float)value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_Offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_Offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_Scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_Scale", Vector2.one); }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Mesh : Object
    {
    }

    public class Renderer : Component
    {
        private Material m_Material;
        public bool enabled = true;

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
            set { m_Material = value; }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { m_Material = value; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { m_Material = value.Length > 0 ? value[0] : null; }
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
        public Mesh mesh;

        public Mesh sharedMesh
        {
            get { return mesh; }
            set { mesh = value; }
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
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

        public Transform transform
        {
            get { return m_GameObject != null ? m_GameObject.transform : null; }
        }

        public Collider collider
        {
            get { return m_GameObject != null ? m_GameObject.GetComponent<Collider>() : null; }
        }
    }

    /// <summary>Plays nothing; only its state is kept.</summary>
    public class ParticleSystem : Component
    {
        private bool m_Playing;
        private bool m_Paused;

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing; } }

        private void ForAll(bool withChildren, Action<ParticleSystem> action)
        {
            if (withChildren)
            {
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                {
                    action(ps);
                }
            }
            else
            {
                action(this);
            }
        }

        public void Play(bool withChildren = true)
        {
            ForAll(withChildren, ps => { ps.m_Playing = true; ps.m_Paused = false; });
        }

        public void Stop(bool withChildren = true)
        {
            ForAll(withChildren, ps => { ps.m_Playing = false; ps.m_Paused = false; });
        }

        public void Pause(bool withChildren = true)
        {
            ForAll(withChildren, ps => ps.m_Paused = ps.m_Playing);
        }

        public void Clear(bool withChildren = true)
        {
        }
    }
}
