// Part of the Unity engine stand-in: the Android bridge. There is no Java side: every construction
// and call is logged to stdout as `class.method(args)` and kept in AndroidJavaObject.Calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>Every logged call, in order ("new class(args)" for constructions).</summary>
        public static List<string> Calls = new List<string>();

        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            Record("new " + className + "(" + Format(args) + ")");
        }

        private static string Format(object[] args)
        {
            return string.Join(", ", args.Select(a => a == null ? "null" : a is bool b ? (b ? "true" : "false") : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)));
        }

        private static void Record(string call)
        {
            Calls.Add(call);
            Debug.Log("AndroidJavaObject: " + call);
        }

        public void Call(string methodName, params object[] args)
        {
            Record(m_ClassName + "." + methodName + "(" + Format(args) + ")");
        }
    }
}
