/*
 * Boots the game from a scene object kept across scene loads. Awake stores the singleton, sets
 * frame rate and screen sleep, attaches debug tools when isDebug is set, and picks a language. It
 * then asks the table manager to load config; that callback loads player data, falling back to a
 * fresh PlayerData if anything throws, and then starts the third-party services. Update counts
 * down a scene-load timeout and two rank refresh timers stored on the rank manager. A page can
 * register through InitCallBack before or after the services are ready, and m_IsInitSuccess lets a
 * late registration still fire.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Game;
using Advertisements;

public class LoadingMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance; Inst returns null until an Awake has
    /// run.
    /// </summary>
    private static LoadingMgr _inst;
    public static LoadingMgr Inst
    {
        get { return _inst; }
    }


    private GameObject _rootObject;
    public GameObject RootObject
    {
        get { return _rootObject; }
    }

    /// <summary>
    /// When false, InitPlayerData skips reading saved data and keeps a fresh PlayerData.
    /// </summary>
    public bool isUsedData = true;
    /// <summary>
    /// Read only in Awake, so changing it later neither adds nor removes the debug components or
    /// logging flags.
    /// </summary>
    public bool isDebug = false;

    public PlayerData gPlayerData;

    public SystemLanguage CurLanguageType;

    /// <summary>
    /// While false, Update keeps counting down the load timeout; Start sets it back to false.
    /// </summary>
    public bool IsLoadCompleteScene = false;

    /// <summary>
    /// Seconds allowed before Update fires LoadSceneTimeOut; Awake copies it into m_CurTimeOut.
    /// </summary>
    private float m_maxTimeOut = 30f;
    /// <summary>
    /// Update counts only while this is positive and clamps it to 0 on expiry, so the timeout event
    /// fires once.
    /// </summary>
    private float m_CurTimeOut = 0;

    System.Action m_OnInitCallBack;
    private bool m_IsInitSuccess = false;

    public string CurCountryCode;

    void Awake()
    {
        _inst = this;
        DeviceInfo.Init();
        Application.targetFrameRate = 200;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        _rootObject = this.gameObject;

        m_CurTimeOut = m_maxTimeOut;

        if (isDebug)
        {
            this.gameObject.AddMissingComponent<FPS>();
            this.gameObject.AddMissingComponent<Consolation.TestConsole>();
            PageMgr.ShowPage<UIDebug>();
        }

        Debugger.useLog = isDebug;
        Debugger.isShowStack = isDebug;

        // Player data and the SDKs are set up only inside this callback, once the config tables
        // have loaded.
        Game.TableMgr.GetInstance().LoadConfig(() =>
        {
            try
            {
                CurCountryCode = Tools.StorageTool.CountryCode();
                Debugger.Log("get country code:" + Tools.StorageTool.CountryCode() + "---isCN=" + JudgeCountryCodeIsCN());
                InitPlayerData();
            }
            catch (System.Exception ex)
            {
                // On any failure the player starts from a fresh, initialized PlayerData, and
                // InitSDK below still runs.
                Debugger.Log("---------------------InitPlayerDataError = {0}", ex);
                gPlayerData = new PlayerData();
                gPlayerData.InitData();
                Global.Init();
            }
            InitSDK();
        });

        InitLanguage();

        this.gameObject.AddMissingComponent<TimerMgr>();
        this.gameObject.AddMissingComponent<RaceMgr>();
        DontDestroyOnLoad(this.gameObject);
    }

    void InitLanguage()
    {
        Debug.Log("wtf.........");
        Debug.Log("curLanguage = " + Application.systemLanguage.ToString() + " IP=" + Network.player.ipAddress + " GUid=" + Network.player.guid);
        Debug.Log(string.Format("InitLanguage  Screen.width={0}, Screen.height={1}", Screen.width, Screen.height));
        SystemLanguage curLanguageType = Application.systemLanguage;
        // Every Chinese variant becomes Chinese, French and Russian are kept, and any other system
        // language becomes English, e.g. German gives English.
        if (curLanguageType == SystemLanguage.Chinese || curLanguageType == SystemLanguage.ChineseSimplified
            || curLanguageType == SystemLanguage.ChineseTraditional)
        {
            CurLanguageType = SystemLanguage.Chinese;
        }
        else if (curLanguageType == SystemLanguage.French)
        {
            CurLanguageType = SystemLanguage.French;
        }
        else if (curLanguageType == SystemLanguage.Russian)
        {
            CurLanguageType = SystemLanguage.Russian;
        }
        else
        {
            CurLanguageType = SystemLanguage.English;
        }
    }

    void InitPlayerData()
    {
        gPlayerData = new PlayerData();
        if (isUsedData)
        {
            try
            {
                // Replaces gPlayerData through ref; if reading throws, the fresh instance created
                // above is kept.
                Tools.StorageTool.LoadClassFromLocal(ref gPlayerData);
            }
            catch (Exception ex)
            {
                Debugger.Log("readPlayerData Error={0}", ex.Message);
            }
        }

        // Runs before the guide check below, which reads Global.gPlayerData rather than
        // gPlayerData.
        Global.Init();

        // A saved guide step of Guide02 is put back to Guide01 when data loads.
        if (Global.gPlayerData.iGuideId == GuideEnum.Guide02)
        {
            Global.gPlayerData.iGuideId = GuideEnum.Guide01;
        }

        Global.gPlayerData.InitData();
    }

    void Start()
    {
        IsLoadCompleteScene = false;
        PageMgr.ShowPage<UILoading>();
    }

    void Update()
    {
        float dt = Time.deltaTime;
        // Example: with the 30 s default at 60 fps, the event fires about 1800 frames after Awake
        // unless IsLoadCompleteScene turns true first.
        if (m_CurTimeOut > 0 && !IsLoadCompleteScene)
        {
            m_CurTimeOut -= dt;
            if (m_CurTimeOut <= 0f)
            {
                m_CurTimeOut = 0;
                EventManager.Trigger("LoadSceneTimeOut");
                Debugger.Log("m_CurTimeOut");
            }
        }

        // Both rank refresh timers tick down here and are clamped to 0, so they never go negative.
        if (RankMgr.GetInstance().RefreshEndLessRankTime > 0f)
        {
            RankMgr.GetInstance().RefreshEndLessRankTime -= dt;
            if (RankMgr.GetInstance().RefreshEndLessRankTime <= 0f)
            {
                RankMgr.GetInstance().RefreshEndLessRankTime = 0f;
            }
        }

        if (RankMgr.GetInstance().RefreshMapLevelRankTime > 0f)
        {
            RankMgr.GetInstance().RefreshMapLevelRankTime -= dt;
            if (RankMgr.GetInstance().RefreshMapLevelRankTime <= 0f)
            {
                RankMgr.GetInstance().RefreshMapLevelRankTime = 0f;
            }
        }
    }

    #region SDKInit


    /// <summary>
    /// Holds a single callback; a later call replaces the earlier one.
    /// </summary>
    public void InitCallBack(Action InitCallBack)
    {
        m_OnInitCallBack = InitCallBack;
        // Loading may be done before the page registers.
        if (m_IsInitSuccess)
        {
            InitSuccessCallBack();
        }
    }

    public void InitSDK()
    {
        ThirdPartEventTool.Init(this.transform);
        ThirdPartAppLogEventTool.Init();
        ThirdPartDouYinShare.Init();
        ThirdPartNotifacation.RegNotification(this.transform);
        ThirdPartLocalNotifacation.RegNotification(this.transform);
        ThirdPartTTAds.Init(this.transform);

        // The first run sends first_start_loading and saves the flag, so every later run sends
        // Start_Loading instead.
        if (!Global.gPlayerData.FirstStartLoadingOpen)
        {
            ThirdPartEventTool.UnitEvent(ThirdPartEventType.first_start_loading);
            Global.gPlayerData.FirstStartLoadingOpen = true;
            Global.gPlayerData.SaveData();
        }
        else
        {
            ThirdPartEventTool.UnitEvent(ThirdPartEventType.Start_Loading);
        }
        InitSuccessCallBack();
    }
    private void InitSuccessCallBack()
    {
        m_IsInitSuccess = true;
        if (m_OnInitCallBack != null)
        {
            m_OnInitCallBack();
        }
    }

    public bool JudgeCountryCodeIsCN()
    {
        // A substring test, so CN anywhere in the stored code counts.
        return CurCountryCode.Contains("CN");
    }

    public static void InitAds()
    {
    }

    #endregion
}
