/*
 * Manages one embedded web page at a time for the shared manager instance. GetURL builds a query
 * from the device id, package name, coin count and join count, AES-encrypts it with Key, and
 * places it in a URL as a token. LoadWeb opens that page in a UniWebView under a RectTransform and
 * subscribes the handlers. A "get-gem" message from the page carries an encrypted token whose
 * key=value pairs update the join, chip and diamond counters. When the page sends "close_webview"
 * or asks to close, DestoryWebView tears the view down and runs the registered close callback.
 */
using UnityEngine;
public class UniWebViewMgr
{
    /// <summary>
    /// Created on the first GetInstance call and reused afterwards, so the counters and callbacks
    /// below are shared by every caller.
    /// </summary>
    private static UniWebViewMgr g_Instance;

    //签名盐
    public string Key = "YOUR_SIGN_KEY";

    //体验结束后返回的金币数
    int chip_count = 0;

    //跳转成功状态
    public int join_state = 0;

    //进入次数统计
    int join_count = 0;

    //红钻统计
    int diamond_count = 0;

    //关闭回调
    private System.Action<int, int, int> m_CloseCallBack;

    //截图关闭回调
    private System.Action m_CloseScreencapCallBack;

    //Webview背景颜色
    private Color backColor = new Color(0f, 0f, 0f, 0f);

    //开关
    public bool IsOpen;

    public UniWebViewMgr()
    {
    }

    public static UniWebViewMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new UniWebViewMgr();
        }
        return g_Instance;
    }
    /// <summary>
    /// 获取URL
    /// </summary>
    public string GetURL()
    {
        // This local hides the field of the same name, so the URL reports the player's ad coin
        // count and not the last value the page returned.
        int chip_count = Global.gPlayerData.iAdCoin;
        string user_id = SystemInfo.deviceUniqueIdentifier;
        string package_name = "com.quararix.merge.car.alrovia";//这里不同游戏要做出更改
        // With chip count 5 and join count 2, the string ends in "chip_count=5&join_count=2" after
        // the user id and package name.
        string str = "user_id={0}&package_name={1}&chip_count={2}&join_count={3}";
        str = string.Format(str,user_id, package_name, chip_count, Global.gPlayerData.join_count);
        //拿到一个在AESHelper类中加密的字符串
        string token = SystemInfo.platform == RuntimePlatform.Android ? AESHelper.AesEncrypt(str, Key) : AESHelper.AesEncrypt(str, Key);
        // The encrypted token is the only query parameter of the page address.
        string url = "https://ic.snssdk.com/game_channel/enjoy-drift?token={0}";
        url = string.Format(url, token);
        Debugger.Log("url={0},token={1}",url,str);
        return url;

    }

    /// <summary>
    /// 加载模板
    /// </summary>
    public UniWebView LoadWeb(string url, RectTransform transform, System.Action<int, int, int> closeCallBack = null)
    {
        // Resetting the counters keeps values from an earlier page session from reaching the new
        // callback when the page never sends "get-gem".
        this.chip_count = 0;
        this.join_count = 0;
        this.diamond_count = 0;
        // Replaces any callback registered by an earlier call.
        m_CloseCallBack = closeCallBack;
        GameObject webGo = new GameObject("UniWebView");
        Util.SetParent(webGo, transform.gameObject);
        UniWebView webView = webGo.AddComponent<UniWebView>();
        Debugger.Log("LoadWeb  Screen.width={0}, Screen.height={1}",Screen.width,Screen.height);
        webView.BackgroundColor = backColor;
        // The view is parented under the given transform and sized from it, so it follows that UI
        // rect.
        webView.ReferenceRectTransform = transform;
        webView.Load(url);
        webView.Show();
        webView.OnPageFinished += _webView_OnPageFinished;
        webView.OnMessageReceived += _webView_OnMessageReceived;
        webView.OnPageErrorReceived += _view_OnPageErrorReceived;
        webView.OnShouldClose += _view_OnShouldClose;
        webView.OnPageStarted += _view_OnPageStarted;

        return webView;
    }


    /// <summary>
    /// 加载模板
    /// </summary>
    public UniWebView LoadWeb(string url, RectTransform transform, System.Action closeCallBack = null)
    {
        m_CloseScreencapCallBack = closeCallBack;
        GameObject webGo = new GameObject("UniWebView");
        Util.SetParent(webGo, transform.gameObject);
        UniWebView webView = webGo.AddComponent<UniWebView>();
        Debugger.Log("LoadWeb  Screen.width={0}, Screen.height={1}", Screen.width, Screen.height);
        webView.BackgroundColor = backColor;
        webView.ReferenceRectTransform = transform;
        webView.AddUrlScheme("byted");
        webView.Load(url);
        webView.Show();
        webView.OnPageFinished += _webView_OnPageFinished;
        webView.OnMessageReceived += _webView_OnMessageReceived;
        webView.OnPageErrorReceived += _view_OnPageErrorReceived;
        webView.OnShouldClose += _view_OnShouldClose;
        webView.OnPageStarted += _view_OnPageStarted;

        return webView;
    }

    /// <summary>
    /// 开始加载模板
    /// </summary>
    private void _view_OnPageStarted(UniWebView webView, string url)
    {
        Debugger.Log("网页开始加载：{0}" + url);
    }

    /// <summary>
    /// 加载模板出错
    /// </summary>
    private void _view_OnPageErrorReceived(UniWebView webView, int errorCode, string errorMessage)
    {
        Debugger.Log("网页加载出错：" + errorMessage);
    }

    /// <summary>
    /// 接收到消息后触发的方法
    /// </summary>
    private void _webView_OnMessageReceived(UniWebView webView, UniWebViewMessage message)
    {
        //所传过来的数据
        Debugger.Log("接收到信息：{0},RawMessage={1}", message.Path, message.RawMessage);
        if (message.Args != null)
        {
            foreach (var item in message.Args)
            {
                Debugger.Log("接收到信息参数：key={0},value={1}", item.Key, item.Value);
            }

        }

        switch (message.Path)
        {

            case "get-gem":
                // Expects the page to send a "token" argument with this path.
                string token = message.Args["token"];
                Debugger.Log("token={0}", token);
                string decryStr = SystemInfo.platform == RuntimePlatform.Android ? AESHelper.AesDecrypt(token, Key) : AESHelper.AesDecrypt(token, Key);
                Debugger.Log("token={0},decryStr={1}",token, decryStr);
                // The decrypted text uses the same layout as the outgoing query. For example,
                // "join_count=3&chip_count=120&diamond_count=2" sets the three counters to 3, 120
                // and 2. Keys that are not listed are ignored, and absent keys keep their previous
                // values.
                string[] arrays = Util.Str2StringArray(decryStr, '&');
                if(arrays!=null)
                {
                    for (int i = 0; i < arrays.Length; i++)
                    {
                        Debugger.Log("content={0}", arrays[i]);
                        string[] objStr =  Util.Str2StringArray(arrays[i], '=');
                        Debugger.Log("key={0},value={1}", objStr[0], objStr[1]);
                        switch (objStr[0])
                        {
                            case "join_count":
                                join_count = Util.Str2Int(objStr[1]);
                                break;
                            case "chip_count":
                                chip_count = Util.Str2Int(objStr[1]);
                                break;
                            case "diamond_count":
                                diamond_count = Util.Str2Int(objStr[1]);
                                break;
                        }
                    }
                    Debugger.Log("join_count{0},chip_count={1},diamond_count={2}", join_count, chip_count, diamond_count);
                }

                break;
            case "close_webview":
                //调用关闭游戏方法
                 DestoryWebView(webView);
                Debugger.Log("close_webview");
                break;

            default:
                break;
        }

    }

    /// <summary>
    /// 执行js函数
    /// </summary>
    /// <param name="webView">web视图</param>
    /// <param name="js">函数名</param>
    public void AddScript(UniWebView webView, string js, string type, string data)
    {
        if (webView == null)
        {
            Debugger.Log("Please open the web view first.");
            return;
        }
        webView.AddJavaScript(js, payload =>
        {
            if (payload.resultCode.Equals("0"))
            {
                Debugger.Log("添加成功");
                RunScript(webView, type + "(" + data + "," + js + ");");
            }
            else
            {
                Debugger.Log(payload.resultCode);
            }
        });
    }

    /// <summary>
    /// 执行js函数
    /// </summary>
    /// <param name="webView">web视图</param>
    /// <param name="parameter">参数</param>
    public void RunScript(UniWebView webView, string parameter)
    {
        Debugger.Log("运行参数：" + parameter);
        // A result code of "0" is treated as success. Any other code is logged.
        webView.EvaluateJavaScript(parameter,payload => {
            if (payload.resultCode.Equals("0"))
            {
                Debugger.Log("运行js函数成功： " + payload);
            }
            else
            {
                Debugger.Log("运行js函数失败：" + payload.resultCode);
            }
        });

    }

    /// <summary>
    /// 加载完成调用
    /// </summary>
    private void _webView_OnPageFinished(UniWebView webView, int statusCode, string url)
    {
        Debugger.Log("网页加载成功");
    }

    private static System.Action<UniWebViewNativeResultPayload> jr;

    /// <summary>
    /// Returning true lets the view close after DestoryWebView has already hidden and destroyed it.
    /// </summary>
    private bool _view_OnShouldClose(UniWebView webView)
    {
        DestoryWebView(webView);
        Debugger.Log("网页关闭");
        return true;
    }

    /// <summary>
    /// 销毁webview
    /// </summary>
    public void DestoryWebView(UniWebView webView)
    {
        // Handlers are detached and the cache cleared before the GameObject is destroyed, so no
        // further page events reach this manager.
        webView.Hide();
        webView.OnMessageReceived -= _webView_OnMessageReceived;
        webView.OnShouldClose -= _view_OnShouldClose;
        webView.OnPageErrorReceived -= _view_OnPageErrorReceived;
        webView.OnPageFinished -= _webView_OnPageFinished;
        webView.OnMessageReceived -= _webView_OnMessageReceived;
        webView.CleanCache();
        Object.Destroy(webView.gameObject);
        // The counters are passed in the order join, chip, diamond. Each callback is cleared after
        // it runs, so a second teardown does not call it again. If both kinds of callback are set,
        // both run.
        if(m_CloseCallBack!=null)
        {
            m_CloseCallBack(join_count, chip_count, diamond_count);
            m_CloseCallBack = null;
        }

        if (m_CloseScreencapCallBack != null)
        {
            m_CloseScreencapCallBack();
            m_CloseScreencapCallBack = null;
        }
    }

    /// <summary>
    /// Creates a bare view with no parent, reference rect or event handlers, unlike LoadWeb.
    /// </summary>
    private UniWebView CreateWebView()
    {
        GameObject uniwebviewGo = new GameObject("UniWebView");
        UniWebView webView = uniwebviewGo.AddComponent<UniWebView>();
        return webView;
    }

}
