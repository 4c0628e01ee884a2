using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>The engine stand-in's behaviours that the game's jobs rest on.</summary>
public class EngineTests
{
    class Probe : MonoBehaviour
    {
        public static List<string> Calls = new List<string>();
        public Transform target;
        private int m_Hits;
        public int Hits { get { return m_Hits; } set { m_Hits = value; } }
        void Awake() { Calls.Add(name + ".Awake"); }
        void Start() { Calls.Add(name + ".Start"); }
        void Update() { Calls.Add(name + ".Update"); }
        void LateUpdate() { Calls.Add(name + ".LateUpdate"); }
        void OnDestroy() { Calls.Add(name + ".OnDestroy"); }

        public IEnumerator Post(WWW www)
        {
            yield return null;
            yield return www;
            Calls.Add("answer " + www.error + www.text);
        }
    }

    [Fact]
    public void MessagesComeInUnityOrderAndSkipInactiveObjects()
    {
        EngineLoop.Reset();
        Probe.Calls.Clear();
        new GameObject("a").AddComponent<Probe>();
        GameObject b = new GameObject("b");
        b.SetActive(false);
        b.AddComponent<Probe>();
        Assert.Equal(new[] { "a.Awake" }, Probe.Calls);

        EngineLoop.Frame(0.1f);
        Assert.Equal(new[] { "a.Awake", "a.Start", "a.Update", "a.LateUpdate" }, Probe.Calls);

        Probe.Calls.Clear();
        b.SetActive(true);
        EngineLoop.Frame(0.1f);
        Assert.Equal(new[] { "b.Awake", "b.Start", "a.Update", "b.Update", "a.LateUpdate", "b.LateUpdate" }, Probe.Calls);

        Probe.Calls.Clear();
        UnityEngine.Object.Destroy(b);
        Assert.True(b != null);
        EngineLoop.Frame(0.1f);
        Assert.True(b == null);
        Assert.Equal("b.OnDestroy", Probe.Calls[Probe.Calls.Count - 1]);
        Assert.Null(GameObject.Find("b"));
    }

    [Fact]
    public void InstantiateCopiesHierarchyAndComponents()
    {
        EngineLoop.Reset();
        GameObject root = new GameObject("car");
        GameObject child = new GameObject("coin");
        child.tag = "Coin";
        child.transform.SetParent(root.transform);
        child.transform.localPosition = new Vector3(0, 1, 2);
        Probe probe = root.AddComponent<Probe>();
        probe.target = child.transform;
        probe.Hits = 3;
        Probe.Calls.Clear();

        GameObject copy = UnityEngine.Object.Instantiate(root);

        Probe copied = copy.GetComponent<Probe>();
        Transform copiedChild = copy.transform.Find("coin");
        Assert.Same(copiedChild, copied.target);
        Assert.Equal(3, copied.Hits);
        Assert.Equal("Coin", copiedChild.tag);
        Assert.Equal(new Vector3(0, 1, 2), copiedChild.localPosition);
        Assert.Equal(new[] { "car(Clone).Awake" }, Probe.Calls);

        // A loaded prefab is not in the scene; only its copies are.
        GameObject prefab = Resources.Load<GameObject>("Prefab/Road/jinbi");
        Assert.Null(GameObject.Find("jinbi"));
        GameObject road = UnityEngine.Object.Instantiate(prefab);
        Assert.Same(road, GameObject.Find("jinbi(Clone)"));
        Assert.NotSame(prefab.GetComponent<MeshRenderer>().material, road.GetComponent<MeshRenderer>().material);
    }

    [Fact]
    public void GetComponentsInChildrenIncludesTheObjectItselfAndInactiveOnlyWhenAsked()
    {
        EngineLoop.Reset();
        GameObject root = new GameObject("root");
        GameObject hidden = new GameObject("hidden");
        hidden.transform.SetParent(root.transform);
        hidden.SetActive(false);

        Assert.Equal(new[] { root.transform }, root.GetComponentsInChildren<Transform>());
        Assert.Equal(new[] { root.transform, hidden.transform }, root.GetComponentsInChildren<Transform>(true));
        Assert.Null(root.GetComponentInChildren<MeshRenderer>());
    }

    [Fact]
    public void CoroutineWaitsForAPostThatGameServerRedirects()
    {
        EngineLoop.Reset();
        Probe.Calls.Clear();
        int port = TestGame.FreePort();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        string saved = Environment.GetEnvironmentVariable("GAME_SERVER");
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
        try
        {
            string seen = null;
            Task server = Task.Run(() =>
            {
                HttpListenerContext ctx = listener.GetContext();
                seen = ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " " + new System.IO.StreamReader(ctx.Request.InputStream).ReadToEnd();
                ctx.Response.OutputStream.Write(Encoding.UTF8.GetBytes("ok"));
                ctx.Response.Close();
            });
            Probe probe = new GameObject("http").AddComponent<Probe>();
            WWW www = new WWW("http://game.example:81/game/login?v=1", Encoding.UTF8.GetBytes("body"), new Dictionary<string, string>());
            probe.StartCoroutine(probe.Post(www));

            for (int i = 0; i < 200 && !Probe.Calls.Contains("answer ok"); i++)
            {
                EngineLoop.Frame(0.05f);
                System.Threading.Thread.Sleep(10);
            }

            Assert.Contains("answer ok", Probe.Calls);
            server.Wait(1000);
            Assert.Equal("POST /game/login?v=1 body", seen);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", saved);
            listener.Stop();
        }
    }
}
