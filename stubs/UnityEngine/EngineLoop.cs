// Part of the Unity engine stand-in: the frame loop (EngineLoop), Time, coroutines and the engine's
// bookkeeping (scene registry, Unity messages by reflection, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the start calls instead of Unity's player loop.</summary>
    public static class EngineLoop
    {
        /// <summary>
        /// One frame: Time advances; pending Start; Update on active behaviours; coroutine steps;
        /// LateUpdate; deferred Destroy.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            List<MonoBehaviour> behaviours = Engine.LiveBehaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (Engine.Runs(mb) && !mb.m_Started)
                {
                    mb.m_Started = true;
                    Engine.Message(mb, "Start");
                }
            }
            SendToStarted(behaviours, "Update");
            Engine.StepCoroutines();
            SendToStarted(behaviours, "LateUpdate");
            Engine.FlushDestroys();
        }

        private static void SendToStarted(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                if (Engine.Runs(mb) && mb.m_Started)
                {
                    Engine.Message(mb, message);
                }
            }
        }

        /// <summary>
        /// A new launch: every scene object dropped (no messages), coroutines dropped, Time from 0,
        /// loaded placeholders, the Android call log and the ad service's state forgotten.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.s_Scene)
            {
                go.m_Destroyed = true;
                foreach (Component comp in go.m_Components)
                {
                    comp.m_Destroyed = true;
                }
            }
            Engine.s_Scene.Clear();
            Engine.s_Coroutines.Clear();
            Engine.s_PendingDestroy.Clear();
            Resources.ClearCache();
            AndroidJavaObject.Calls.Clear();
            UnityEngine.Advertisements.Advertisement.Reset();
            Time.Reset();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            // deltaTime is taken exactly as given, with no clamp to a maximum as Unity's Time
            // applies.
            deltaTime = dt;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            frameCount = 0;
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>A running coroutine and what it waits for: a CustomYieldInstruction, else the next frame.</summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_Owner;
        internal bool m_Done;
        private readonly IEnumerator m_Routine;
        private object m_Wait;
        private int m_WaitFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal void Step()
        {
            // Any yielded object other than a CustomYieldInstruction just waits for the next frame
            // in this stub, so a yielded Coroutine is not waited on until it finishes, unlike
            // Unity.
            if (m_Done || (m_Wait is CustomYieldInstruction custom ? custom.keepWaiting : Time.frameCount <= m_WaitFrame))
            {
                return;
            }
            try
            {
                m_Done = !m_Routine.MoveNext();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                m_Done = true;
                return;
            }
            m_Wait = m_Routine.Current;
            m_WaitFrame = Time.frameCount;
        }
    }

    /// <summary>The engine's own bookkeeping.</summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

        internal static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject go in s_Scene.ToArray())
            {
                foreach (Component comp in go.m_Components)
                {
                    if (comp is MonoBehaviour mb)
                    {
                        result.Add(mb);
                    }
                }
            }
            return result;
        }

        internal static bool Runs(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy;
        }

        /// <summary>Awake once the object is active in the scene; an inactive object's coroutines stop.</summary>
        internal static void RefreshComponent(Component comp)
        {
            MonoBehaviour mb = comp as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || !mb.m_GameObject.m_InScene)
            {
                return;
            }
            if (!mb.m_GameObject.activeInHierarchy)
            {
                StopCoroutines(mb);
            }
            else if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                // Only Awake is sent on activation in this stub; Unity also sends OnEnable after
                // Awake, and OnDisable when the object goes inactive, neither of which is ever
                // sent here.
                Message(mb, "Awake");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (!go.m_InScene)
            {
                return;
            }
            foreach (Component comp in go.m_Components.ToArray())
            {
                RefreshComponent(comp);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                RefreshTree(child.m_GameObject);
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, mb))
                {
                    co.m_Done = true;
                }
            }
        }

        internal static void StepCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                co.Step();
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        private static MethodInfo[] FindMethods(Type type, string name)
        {
            if (!s_Methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                found = new MethodInfo[2];
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int count = m.GetParameters().Length;
                        if (m.Name == name && !m.IsGenericMethod && count < 2 && found[count] == null)
                        {
                            found[count] = m;
                        }
                    }
                }
                s_Methods[(type, name)] = found;
            }
            return found;
        }

        /// <summary>Calls a Unity message by name (private too); an exception is logged, as Unity does.</summary>
        internal static void Message(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            MethodInfo[] methods = FindMethods(mb.GetType(), name);
            MethodInfo method = withArg && methods[1] != null ? methods[1] : methods[0];
            if (method == null)
            {
                return;
            }
            object[] args = null;
            if (method == methods[1])
            {
                Type p = method.GetParameters()[0].ParameterType;
                if (arg != null && !p.IsInstanceOfType(arg))
                {
                    Debug.LogError("Message " + name + " on " + mb.GetType().Name + " has a wrong argument type: " + arg.GetType().Name);
                    return;
                }
                args = new[] { arg };
            }
            try
            {
                method.Invoke(mb, args);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go && !go.m_InScene)
            {
                Debug.LogError("Destroying assets is not permitted: " + go.name);
                return;
            }
            if (!s_PendingDestroy.Contains(obj))
            {
                s_PendingDestroy.Add(obj);
            }
        }

        internal static void FlushDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] pending = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object obj in pending)
                {
                    DestroyNow(obj);
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.m_Transform.m_Parent != null)
                {
                    go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                    go.m_Transform.m_Parent = null;
                }
                DestroyTree(go);
            }
            else if (obj is Component comp)
            {
                // A Transform reaching this branch is marked destroyed and taken off its object,
                // whereas Unity refuses to destroy a Transform component and logs an error.
                DestroyComponent(comp);
                comp.m_GameObject.m_Components.Remove(comp);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component comp in go.m_Components.ToArray())
            {
                DestroyComponent(comp);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                DestroyTree(child.m_GameObject);
            }
            go.m_Destroyed = true;
            s_Scene.Remove(go);
        }

        private static void DestroyComponent(Component comp)
        {
            if (comp is MonoBehaviour mb && !mb.m_Destroyed)
            {
                StopCoroutines(mb);
                if (mb.m_Awoken)
                {
                    Message(mb, "OnDestroy");
                }
            }
            comp.m_Destroyed = true;
        }

        /// <summary>
        /// A copy of the original's whole object (hierarchy and components, fields copied member by
        /// member with references into the copied hierarchy re-pointed), put in the scene.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? ((Component)original).m_GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            // A root copy, placed where the original is in the world.
            copy.m_Transform.position = source.m_Transform.position;
            copy.m_Transform.rotation = source.m_Transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    Component to = (Component)pair.Value;
                    for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    {
                        // Every instance field is copied, private unserialized ones too, while
                        // Unity's Instantiate copies only serialized fields and leaves the others
                        // at their initial values.
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            object value = f.GetValue(from);
                            f.SetValue(to, value is Object obj && map.TryGetValue(obj, out Object mapped) ? mapped : value);
                        }
                    }
                    to.OnCopied();
                }
            }
            RefreshTree(copy);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(true, source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.m_Transform.CopyLocalFrom(source.m_Transform);
            map[source] = copy;
            map[source.m_Transform] = copy.m_Transform;
            foreach (Component comp in source.m_Components)
            {
                if (comp is Transform || comp.m_Destroyed)
                {
                    continue;
                }
                Component c = (Component)Activator.CreateInstance(comp.GetType(), true);
                c.m_GameObject = copy;
                copy.m_Components.Add(c);
                map[comp] = c;
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject childCopy = CopyTree(child.m_GameObject, map);
                childCopy.m_Transform.m_Parent = copy.m_Transform;
                copy.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return copy;
        }
    }
}
