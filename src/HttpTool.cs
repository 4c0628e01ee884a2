/*
 * Sends HTTP POST requests without blocking the game. Post starts a coroutine on the shared
 * HttpTool object, which is created on first use and kept across scene loads. The coroutine waits
 * for the WWW request to finish, then calls either fail with the error or ok with the response
 * text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Tools
{
    /// <summary>
    /// Posts through WWW in a coroutine of its own host object, so the answer comes back on the
    /// game's thread in a later frame.
    /// </summary>
    public class HttpTool : MonoBehaviour
    {
        public void Post(string url, byte[] body, Action<string> ok, Action<string> fail, Dictionary<string, string> headers)
        {
            StartCoroutine(PostCoroutine(url, body, ok, fail, headers));
        }

        private IEnumerator PostCoroutine(string url, byte[] body, Action<string> ok, Action<string> fail, Dictionary<string, string> headers)
        {
            // Passing a body makes WWW send a POST with the given headers.
            WWW www = new WWW(url, body, headers);
            yield return www;
            // A non-empty error goes to fail, and anything else to ok with the response text; a
            // null callback is simply skipped.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debugger.Log("HttpTool --> error:" + www.error + " url=" + url);
                if (fail != null)
                {
                    fail(www.error);
                }
            }
            else
            {
                if (ok != null)
                {
                    ok(www.text);
                }
            }
        }

        #region 单例
        private static HttpTool g_Instance;
        public static HttpTool GetInstance()
        {
            if (g_Instance == null)
            {
                GameObject go = new GameObject(typeof(HttpTool).Name);
                g_Instance = go.AddComponent<HttpTool>();
                // The host object survives scene loads, so requests already running keep going.
                DontDestroyOnLoad(go);
            }
            return g_Instance;
        }
        #endregion
    }
}
