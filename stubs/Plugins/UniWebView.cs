// Stand-in for the UniWebView plug-in (a native web view over the game). There is no browser and no
// JavaScript engine here: Load keeps the URL and raises the page events on the next frame, a page
// message is delivered by DeliverMessage, and scripts are only recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event MessageReceivedDelegate OnMessageReceived;
    public event ShouldCloseDelegate OnShouldClose;

    public Color BackgroundColor { get; set; }
    public RectTransform ReferenceRectTransform { get; set; }

    /// <summary>The last URL loaded.</summary>
    public string Url { get; private set; }
    public bool IsShowing { get; private set; }
    /// <summary>Every script given to AddJavaScript and EvaluateJavaScript, in order.</summary>
    public List<string> Scripts = new List<string>();

    private bool m_PageLoading;

    public void Load(string url)
    {
        Url = url;
        m_PageLoading = true;
    }

    public void Show()
    {
        IsShowing = true;
    }

    public void Hide()
    {
        IsShowing = false;
    }

    public void AddUrlScheme(string scheme)
    {
    }

    public void AddJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        RunScript(jsString, completionHandler);
    }

    public void EvaluateJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        RunScript(jsString, completionHandler);
    }

    public void CleanCache()
    {
    }

    /// <summary>
    /// What the page does when it navigates to a URL of one of the view's schemes, e.g.
    /// "uniwebview://get-gem?token=...": parsed into a UniWebViewMessage and raised as OnMessageReceived.
    /// </summary>
    public void DeliverMessage(string rawMessage)
    {
        UniWebViewMessage message = new UniWebViewMessage(rawMessage);
        if (OnMessageReceived != null)
        {
            OnMessageReceived(this, message);
        }
    }

    void Update()
    {
        if (!m_PageLoading)
        {
            return;
        }
        m_PageLoading = false;
        if (OnPageStarted != null)
        {
            OnPageStarted(this, Url);
        }
        if (OnPageFinished != null)
        {
            OnPageFinished(this, 200, Url);
        }
    }

    private void RunScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler)
    {
        Scripts.Add(jsString);
        if (completionHandler != null)
        {
            completionHandler(new UniWebViewNativeResultPayload("0"));
        }
    }
}
