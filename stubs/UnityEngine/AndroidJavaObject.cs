// Part of the Unity engine stand-in: the Android bridge. There is no Java side: every construction
// and call is logged to stdout as `class.method(args)` and kept in AndroidJavaObject.Calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every logged call, in order ("new class(args)" for constructions).</summary>
        public static List<string> Calls = new List<string>();

        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            Record("new " + className + "(" + Format(args) + ")");
        }

        /// <summary>A reference to a Java class or object that is not constructed here (not logged).</summary>
        internal AndroidJavaObject(string className, bool constructed)
        {
            m_ClassName = className;
        }

        private static string Format(object[] args)
        {
            if (args == null)
            {
                return string.Empty;
            }
            return string.Join(", ", args.Select(a => a == null ? "null" : a is AndroidJavaObject j ? j.m_ClassName : a is bool b ? (b ? "true" : "false") : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)));
        }

        private static void Record(string call)
        {
            lock (Calls)
            {
                Calls.Add(call);
            }
            Debug.Log("AndroidJavaObject: " + call);
        }

        public void Call(string methodName, params object[] args)
        {
            Record(m_ClassName + "." + methodName + "(" + Format(args) + ")");
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Record(m_ClassName + "." + methodName + "(" + Format(args) + ")");
            return default(ReturnType);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Record(m_ClassName + "." + methodName + "(" + Format(args) + ")");
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Record(m_ClassName + "." + methodName + "(" + Format(args) + ")");
            return default(ReturnType);
        }

        /// <summary>A field read: an object field gives a bridge object named class.field.</summary>
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(FieldType) == typeof(AndroidJavaObject))
            {
                return (FieldType)(object)new AndroidJavaObject(m_ClassName + "." + fieldName, false);
            }
            return default(FieldType);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false)
        {
        }
    }
}
