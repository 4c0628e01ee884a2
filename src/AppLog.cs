/*
 * Forwards game analytics calls to a Java class on Android through AndroidJavaObject. Init must
 * run first: it creates a persistent GameObject holding the single AppLog component, builds the
 * Java object and passes the fixed app ID, name and channel to InitAppLog. The static OnEvent,
 * OnPause and OnResume then forward to instance methods and do nothing before Init. Each instance
 * method calls a Java method by name only while the Java object exists.
 */
using UnityEngine;
using System;

public class AppLog : MonoBehaviour {

    private static AppLog g_Instance;
    static AndroidJavaObject m_JClass;

    
    private const int cfg_AID = 0;
    private const string cfg_Name = "qmpy3d";
    private const string cfg_ChannelID = "Main";
    public const string cfg_ClassName = "com.quararix.ads.unitysdk.Unity2Android";

    public static void Init()
    {
        // Calls after the first do nothing, so the Java side is initialized once.
        if(g_Instance == null)
        {
            GameObject go = new GameObject(typeof(AppLog).Name);
            g_Instance = go.AddComponent<AppLog>();
            // Must come before the instance call below, which skips the Java call while m_JClass
            // is still null.
            InitAndroid();
            g_Instance.InitAndroid(cfg_AID, cfg_Name, cfg_ChannelID);
            // Keeps the component, and with it the Java bridge, alive across scene loads.
            DontDestroyOnLoad(go);
        }
    }


    public static void OnEvent(string EventName,string param)
    {
        if (g_Instance == null)
        {
            return;
        }
        g_Instance.OnEventAndroid( EventName,  param);
    }

    public static void OnPause()
    {
        if (g_Instance != null)
        {
            g_Instance.OnPauseAndroid();
        }
    }

    public static void OnResume()
    {
        if (g_Instance != null)
        {
            g_Instance.OnResumeAndroid();
        }
    }

    #region Android Method
    static void InitAndroid()
    {
        // Constructing this object looks up the Java class by its fully qualified name at runtime.
        m_JClass = new AndroidJavaObject(cfg_ClassName);
    }

    public void InitAndroid(int Aid,string appName, string channel)
    { 
		if(m_JClass != null) m_JClass.Call("InitAppLog", Aid, appName, channel);
    }

    public void OnEventAndroid(string Event,string param)
    { 
		if(m_JClass != null) m_JClass.Call("OnAppLogEvent", Event, param);
    }
    public void OnResumeAndroid()
    { 
	 	if(m_JClass != null) m_JClass.Call("OnAppLogResume");
    }

    public void OnPauseAndroid()
    {     
		if(m_JClass != null) m_JClass.Call("OnAppLogPause");
    }

    public void setRegisterAndroid(string method, bool is_success)
    { 
	 	if(m_JClass != null) m_JClass.Call("setAppLogRegister", method, is_success);
    }

    public void setPurchaseAndroid(String content_type, String content_name, String content_id, int content_num, String payment_channel, String currency, bool is_success, int currency_amount)
    {
		// Arguments go across in this exact order and with these types, which must match the Java
		// method's parameter list for the call to resolve.
		if(m_JClass != null) m_JClass.Call("setAppLogPurchase", content_type, content_name, content_id, content_num, payment_channel, currency, is_success, currency_amount);
    }
    public void setUpdateLevelAndroid(int level)
    {
		if(m_JClass != null) m_JClass.Call("setAppLogUpdateLevel", level);
    }
    public void setUserUniqueIDAndroid(string id)
    { 
		if(m_JClass != null) m_JClass.Call("setAppLogUserUniqueID", id);
    }
    public void FromAndroid(string log)
    {
        // Only writes the received text to the Unity console with a prefix.
        Debug.Log("AppLog:" + log);
    }
    #endregion
}
