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
        /// One frame: Time advances; pending Awake/Start; Update on active enabled behaviours;
        /// coroutine steps; LateUpdate; deferred Destroy.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Engine.SweepActivation();
            List<MonoBehaviour> behaviours = Engine.LiveBehaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (Engine.Runs(mb) && !mb.m_Started)
                {
                    mb.m_Started = true;
                    Engine.Message(mb, "Start", null, false);
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (Engine.Runs(mb) && mb.m_Started)
                {
                    Engine.Message(mb, "Update", null, false);
                }
            }
            Engine.StepCoroutines();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (Engine.Runs(mb) && mb.m_Started)
                {
                    Engine.Message(mb, "LateUpdate", null, false);
                }
            }
            Engine.FlushDestroys();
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

    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>A running coroutine: a stack of nested routines and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        private bool m_HasWait;
        private object m_Wait;
        private int m_WaitFrame;
        private float m_WaitUntilTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        private bool Waiting()
        {
            if (!m_HasWait)
            {
                return false;
            }
            object wait = m_Wait;
            if (wait == null)
            {
                return Time.frameCount <= m_WaitFrame;
            }
            if (wait is WaitForSeconds)
            {
                return Time.time < m_WaitUntilTime;
            }
            if (wait is Coroutine other)
            {
                return !other.m_Done;
            }
            if (wait is CustomYieldInstruction custom)
            {
                return custom.keepWaiting;
            }
            return Time.frameCount <= m_WaitFrame;
        }

        internal void Step()
        {
            if (m_Done || Waiting())
            {
                return;
            }
            m_HasWait = false;
            while (!m_Done && m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    m_Done = true;
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_HasWait = true;
                m_Wait = current;
                m_WaitFrame = Time.frameCount;
                if (current is WaitForSeconds seconds)
                {
                    m_WaitUntilTime = Time.time + seconds.m_Seconds;
                }
                return;
            }
            m_Done = true;
        }
    }

    /// <summary>The engine's own bookkeeping.</summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

        internal static void Register(GameObject go)
        {
            s_Scene.Add(go);
        }

        internal static GameObject[] SceneObjects()
        {
            return s_Scene.ToArray();
        }

        internal static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject go in s_Scene.ToArray())
            {
                foreach (Component comp in go.m_Components)
                {
                    if (comp is MonoBehaviour mb && !mb.m_Destroyed)
                    {
                        result.Add(mb);
                    }
                }
            }
            return result;
        }

        internal static bool Runs(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Awoken && mb.enabled && mb.m_GameObject.m_InScene && mb.m_GameObject.activeInHierarchy;
        }

        /// <summary>Awake / OnEnable / OnDisable as the object's active state and the behaviour's enabled flag now say.</summary>
        internal static void RefreshComponent(Component comp)
        {
            MonoBehaviour mb = comp as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || !mb.m_GameObject.m_InScene)
            {
                return;
            }
            bool active = mb.m_GameObject.activeInHierarchy;
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Message(mb, "Awake", null, false);
            }
            bool shouldEnable = active && mb.enabled && mb.m_Awoken && !mb.m_Destroyed;
            if (shouldEnable && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                Message(mb, "OnEnable", null, false);
            }
            else if (!shouldEnable && mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Message(mb, "OnDisable", null, false);
            }
            if (!active)
            {
                StopCoroutines(mb);
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go == null || !go.m_InScene)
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

        internal static void SweepActivation()
        {
            foreach (GameObject go in s_Scene.ToArray())
            {
                if (!go.m_Destroyed && go.activeInHierarchy)
                {
                    foreach (Component comp in go.m_Components.ToArray())
                    {
                        if (comp is MonoBehaviour mb && (!mb.m_Awoken || (mb.enabled && !mb.m_OnEnableCalled)))
                        {
                            RefreshComponent(mb);
                        }
                    }
                }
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
                if (!co.m_Done && co.m_Owner.m_Destroyed)
                {
                    co.m_Done = true;
                }
                co.Step();
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        private static MethodInfo[] FindMethods(Type type, string name)
        {
            lock (s_Methods)
            {
                if (!s_Methods.TryGetValue((type, name), out MethodInfo[] found))
                {
                    MethodInfo none = null;
                    MethodInfo one = null;
                    for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (m.Name != name || m.IsGenericMethod)
                            {
                                continue;
                            }
                            int count = m.GetParameters().Length;
                            if (count == 0 && none == null)
                            {
                                none = m;
                            }
                            else if (count == 1 && one == null)
                            {
                                one = m;
                            }
                        }
                    }
                    found = new[] { none, one };
                    s_Methods[(type, name)] = found;
                }
                return found;
            }
        }

        /// <summary>Calls a Unity message by name (private too); an exception is logged, as Unity does.</summary>
        internal static void Message(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            MethodInfo[] methods = FindMethods(mb.GetType(), name);
            MethodInfo method = withArg && methods[1] != null ? methods[1] : methods[0];
            object[] args = null;
            if (method == null)
            {
                return;
            }
            if (method.GetParameters().Length == 1)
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
                object result = method.Invoke(mb, args);
                if (result is IEnumerator routine && (name == "Start" || withArg))
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null && !go.m_InScene)
            {
                Debug.LogError("Destroying assets is not permitted: " + go.name);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
                return;
            }
            if (immediate)
            {
                DestroyNow(obj);
            }
            else if (!s_PendingDestroy.Contains(obj))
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
            if (comp.m_Destroyed)
            {
                return;
            }
            if (comp is MonoBehaviour mb)
            {
                if (mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = false;
                    Message(mb, "OnDisable", null, false);
                }
                StopCoroutines(mb);
                if (mb.m_Awoken)
                {
                    Message(mb, "OnDestroy", null, false);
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
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null)
            {
                return CopyAsset(original);
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            // A root copy, placed where the original is in the world.
            copy.m_Transform.position = source.m_Transform.position;
            copy.m_Transform.rotation = source.m_Transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Value is Component comp && !(comp is Transform))
                {
                    RepointFields(comp, map);
                    comp.OnCopied();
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
            if (source.m_Transform is RectTransform)
            {
                copy.m_Transform.ReplaceWith(new RectTransform());
            }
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
                CopyFields(comp, c);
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

        private static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Values, strings, engine objects, arrays, lists, dictionaries and [Serializable] class
        /// instances are copied (collections and such instances as shallow copies of their own);
        /// other references (delegates, plain runtime objects) keep what the copy's constructor made,
        /// as Unity does not serialise them either.
        /// </summary>
        private static void CopyFields(Component from, Component to)
        {
            foreach (FieldInfo f in CopiedFields(from.GetType()))
            {
                object value = f.GetValue(from);
                if (value == null || value is Object || value is string || value.GetType().IsValueType)
                {
                    f.SetValue(to, value);
                }
                else if (value is Array array)
                {
                    f.SetValue(to, array.Clone());
                }
                else if (value is IList list && value.GetType().IsGenericType)
                {
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        copy.Add(item);
                    }
                    f.SetValue(to, copy);
                }
                else if (value is IDictionary dict && value.GetType().IsGenericType)
                {
                    IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dict)
                    {
                        copy[entry.Key] = entry.Value;
                    }
                    f.SetValue(to, copy);
                }
                else if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
                {
                    f.SetValue(to, s_MemberwiseClone.Invoke(value, null));
                }
            }
            if (from is Behaviour b)
            {
                typeof(Behaviour).GetField("m_Enabled", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(to, b.enabled);
            }
        }

        /// <summary>References into the original hierarchy now point into the copy.</summary>
        private static void RepointFields(Component comp, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in CopiedFields(comp.GetType()))
            {
                object value = f.GetValue(comp);
                if (value is Object obj)
                {
                    if (map.TryGetValue(obj, out Object mapped))
                    {
                        f.SetValue(comp, mapped);
                    }
                }
                else if (value is IList list && (value is Array || value.GetType().IsGenericType))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] is Object item && map.TryGetValue(item, out Object mappedItem))
                        {
                            list[i] = mappedItem;
                        }
                    }
                }
            }
        }

        private static Object CopyAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy, f.GetValue(original));
                }
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
