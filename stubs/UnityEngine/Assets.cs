// Part of the Unity engine stand-in: Resources.Load (text assets from files, blank placeholders
// for art), TextAsset, Material, Texture, Sprite and the render/physics/effect
// components (Renderer, MeshRenderer, MeshFilter, Collider, BoxCollider, Collision,
// ParticleSystem). Nothing is drawn and there is no physics engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> s_Placeholders = new Dictionary<(string, Type), Object>();

        /// <summary>
        /// A TextAsset from Resources/&lt;path&gt;.* beside the running assembly (null when there is no
        /// such file); for art a blank placeholder named after the path's last part, the same one for
        /// the same path. A placeholder GameObject is a prefab (not in the scene) with a MeshFilter
        /// and a MeshRenderer with a blank Material.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                return LoadText(path) as T;
            }
            if (s_Placeholders.TryGetValue((path, typeof(T)), out Object cached))
            {
                return (T)cached;
            }
            string last = path.Substring(path.LastIndexOf('/') + 1);
            Object asset;
            if (typeof(T) == typeof(GameObject))
            {
                GameObject go = new GameObject(false, last);
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();
                asset = go;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(typeof(T));
                asset.name = last;
            }
            s_Placeholders[(path, typeof(T))] = asset;
            return (T)asset;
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
            string found = Directory.GetFiles(dir, file + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == file).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            return found == null ? null : new TextAsset(File.ReadAllText(found)) { name = file };
        }

        internal static void ClearCache()
        {
            s_Placeholders.Clear();
        }
    }

    /// <summary>A text file read as UTF-8, a leading byte order mark dropped.</summary>
    public class TextAsset : Object
    {
        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>Keeps whatever is set on it so callers can read it back.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material()
        {
            m_Props["_Color"] = Color.white;
        }

        internal Material(Material source)
        {
            m_Props = new Dictionary<string, object>(source.m_Props);
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            name = source.name;
        }

        public Vector2 mainTextureOffset { get; set; } = new Vector2(0f, 0f);

        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { return m_Props.TryGetValue(name, out object value) && value is Color c ? c : default(Color); }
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

    /// <summary>Plays nothing.</summary>
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Clear()
        {
        }
    }
}
