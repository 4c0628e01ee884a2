// Part of the Unity engine stand-in: GameObject with its components, active state, tag, layer,
// component lookups, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        /// <summary>False for prefabs (Resources.Load placeholders): they get no messages and no updates.</summary>
        internal bool m_InScene;

        /// <summary>
        /// Any string is accepted as the tag in this stub, unlike Unity, which throws when a tag
        /// that is not defined is set.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity allows only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer;

        public GameObject(string name) : this(true, name)
        {
        }

        internal GameObject(bool inScene, string name)
        {
            this.name = name;
            m_InScene = inScene;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (inScene)
            {
                Engine.s_Scene.Add(this);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Engine.RefreshTree(this);
        }

        /// <summary>A RectTransform takes the Transform's place; another Transform type gives the one there.</summary>
        public T AddComponent<T>() where T : Component
        {
            if (typeof(Transform).IsAssignableFrom(typeof(T)))
            {
                if (typeof(T) == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    m_Transform.ReplaceWith(new RectTransform());
                }
                return (T)(Component)m_Transform;
            }
            T comp = (T)Activator.CreateInstance(typeof(T), true);
            comp.m_GameObject = this;
            m_Components.Add(comp);
            Engine.RefreshComponent(comp);
            return comp;
        }

        public T GetComponent<T>()
        {
            List<T> result = new List<T>();
            CollectComponents(result);
            return result.Count > 0 ? result[0] : default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>Depth first, this object included, like Unity.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectComponents<T>(List<T> result)
        {
            foreach (Component comp in m_Components)
            {
                if (comp is T found && !comp.m_Destroyed)
                {
                    result.Add(found);
                }
            }
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectComponents(result);
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.m_GameObject.CollectInChildren(result, includeInactive);
            }
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component comp in m_Components.ToArray())
            {
                if (comp is MonoBehaviour behaviour && !comp.m_Destroyed)
                {
                    // A message that no component has passes silently here, while Unity's
                    // SendMessage by default logs an error when there is no receiver.
                    Engine.Message(behaviour, methodName, value, true);
                }
            }
        }

        /// <summary>The first active scene object of that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.s_Scene)
            {
                // Only whole names match in this stub; Unity's Find also takes a path with '/'
                // through the hierarchy.
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
