/*
 * Tracks which car models the player has unlocked and shows them in the scene. A lazily created
 * singleton builds two root objects and finds the model cameras by name. It then unlocks any
 * models whose stat condition is already met, and builds a grid of six cells per row that the UI
 * reads through GetCarModelUIData. Stat unlocks go through JudgeOpenCarModel and video unlocks
 * through UpdateCarModelVideoNum. Both write Global.gPlayerData.CarModelDataDic, sync the server
 * and trigger the UpdateOpenCarModel event. CreateCarModel shows the model in use under one root,
 * and CreateUICarModel shows any table model under the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarModelMgr
{
    /// <summary>
    /// Cells per grid row. It is a float so descList.Count / pageShowCount divides as a float
    /// before CeilToInt; it is cast to int where it forms an index.
    /// </summary>
    private const float pageShowCount = 6f;

    private GameObject m_CarModelRoot;//车模显示的父节点
    /// <summary>
    /// Parent for the model made by CreateUICarModel; Init places and scales it, and
    /// Show/HideUICarModel toggle it.
    /// </summary>
    private GameObject m_UICarModelRoot;

    /// <summary>
    /// Models spawned by CreateCarModel and CreateUICarModel. Each is destroyed before it is
    /// replaced, so at most one of each exists.
    /// </summary>
    private CarModel m_CurModel;
    private CarModel m_CurUIModel;

    private GameObject m_UICarModelCameraObj;
    private GameObject m_UICarCameraObj;//当前UI上看车模的摄像机
    private GameObject m_UICarModelPanelCameraObj;

    private int m_CurModelID = 1;
    public int CurModelID//当前车模ID,可能是一个多部位组合的模型
    {
        get { return m_CurModelID; }
        set { m_CurModelID = value; }
    }
    public List<List<CarModelData>> GetCarModelUIData
    {
        get
        {
            return m_UICarModelDataList;
        }
    }
    /// <summary>
    /// Rows of pageShowCount cells. Cell state 0 means owned and unlocked, 1 means not yet unlocked
    /// (including video models still counting), and 2 means a padding cell past the end of the
    /// table. It stays null until InitCarModelUIData runs.
    /// </summary>
    private List<List<CarModelData>> m_UICarModelDataList;

    //观看视频后解锁车模
    public void UpdateCarModelVideoNum()
    {
        // When the grid was never built, nothing happens, not even the server sync.
        if (m_UICarModelDataList != null)
        {
            bool hasOpenModel = false;
            for (int i = 0; i < m_UICarModelDataList.Count; i++)
            {
                List<CarModelData> list = m_UICarModelDataList[i];
                for (int j = 0; j < list.Count; j++)
                {
                    CarModelData carModelData = list[j];
                    // Skips padding cells.
                    if (carModelData.state != 2)
                    {
                        CarModelDesc desc = Game.TableMgr.GetInstance().GetCarModelDesc(carModelData.info.ID);
                        if (carModelData.info != null && desc.openCondition == (int)CarModelOpenType.Type08)
                        {
                            // Every pending video model in the grid is counted, so one watched
                            // video advances all of them at once. Example: with openValue 3,
                            // VideoNum 2 becomes 3 and reaches the limit, so the model is marked
                            // unlocked with VideoNum -1.
                            if (carModelData.state == 1)//该模型满足打开条件
                            {
                                carModelData.info.VideoNum++;
                                if (carModelData.info.VideoNum >= desc.openValue)//解锁车模
                                {
                                    // -1 marks a finished video unlock; GetCarModelAddBuffByType
                                    // and the parameterless JudgeOpenCarModel treat VideoNum <= 0
                                    // as unlocked.
                                    carModelData.info.VideoNum = -1;
                                    carModelData.state = 0;
                                    ThirdPartEventTool.UnitCarModelNum(Global.gPlayerData.CarModelDataDic.Count);
                                    ThirdPartAppLogEventTool.SendGetItem("获得车模", "获得车模", "观看视频解锁", Global.gPlayerData.CarModelDataDic.Count);
                                }

                                // The player entry is written on every counted video, so progress
                                // below openValue is stored too.
                                if (!Global.gPlayerData.CarModelDataDic.ContainsKey(carModelData.info.ID))
                                {
                                    Global.gPlayerData.CarModelDataDic.Add(carModelData.info.ID, new CarModelInfo(carModelData.info.ID, 1, carModelData.info.VideoNum));
                                }
                                else
                                {
                                    Global.gPlayerData.CarModelDataDic[carModelData.info.ID] = new CarModelInfo(carModelData.info.ID, 1, carModelData.info.VideoNum);
                                }
                            }
                            // This is true for any video model at -1, including ones unlocked on
                            // earlier calls, so the event can fire when this call unlocked
                            // nothing.
                            if (carModelData.info.VideoNum == -1)
                            {
                                hasOpenModel = true;
                            }
                        }
                    }
                }
            }
            if (hasOpenModel)
            {
                EventManager.Trigger("UpdateOpenCarModel");
            }

            // Runs on every call that finds the grid built, whether or not anything changed.
            ServerMgr.GetInstance().SendServerCarModelData();
        }
    }

    /// <summary>
    /// Linear search over all cells that skips cells without info. The break leaves only the inner
    /// row loop, so the scan goes on and a later cell with the same ID would replace the match.
    /// Returns null when the grid is missing or no cell matches.
    /// </summary>
    public CarModelData GetCarModelDataByID(int id)
    {
        CarModelData data = null;
        if (m_UICarModelDataList != null)
        {
            for (int i = 0; i < m_UICarModelDataList.Count; i++)
            {
                List<CarModelData> list = m_UICarModelDataList[i];
                for (int j = 0; j < list.Count; j++)
                {
                    CarModelData carModelData = list[j];
                    if (carModelData.info != null)
                    {
                        if (carModelData.info.ID == id)
                        {
                            data = carModelData;
                            break;
                        }
                    }
                }
            }
        }
        return data;
    }

    //刷新UI数据
    public void InitCarModelUIData(bool isRefresh = false)
    {
        // Without isRefresh the grid is built only once; JudgeOpenCarModel passes true so that a
        // new unlock shows in a rebuilt grid.
        if (m_UICarModelDataList == null || isRefresh)
        {
            m_UICarModelDataList = new List<List<CarModelData>>();

            List<CarModelDesc> descList = Game.TableMgr.GetInstance().GetCarModelDescList();
            // Example: 14 table rows give CeilToInt(14 / 6f) = 3 rows of 6 cells, and the last 4
            // cells are padding.
            //计算表格行数
            int lineCnt = Mathf.CeilToInt(descList.Count / pageShowCount);
            //计算每行的数据
            for (int i = 0; i < lineCnt; i++)
            {
                List<CarModelData> list = new List<CarModelData>();
                for (int j = 0; j < pageShowCount; j++)
                {
                    int index = i * (int)pageShowCount + j;
                    CarModelData data = new CarModelData();
                    if (index < descList.Count)
                    {
                        CarModelDesc desc = descList[index];
                        // Owned rows reuse the player's stored info object, and for video models
                        // its VideoNum decides the state.
                        if (Global.gPlayerData.CarModelDataDic.ContainsKey(desc.id))//已获得
                        {
                            data.info = Global.gPlayerData.CarModelDataDic[desc.id];
                            if (desc.openCondition == (int)CarModelOpenType.Type08)
                            {   //视频打开的车模，状态为口令解锁
                                // VideoNum <= 0 means unlocked: 0 for a stored entry that never
                                // counted, -1 after a finished video unlock.
                                if (data.info.VideoNum <= 0)
                                {
                                    data.state = 0;
                                }
                                else if (data.info.VideoNum >= desc.openValue)
                                {
                                    // The count had already reached openValue on load, so the
                                    // unlock finishes here. The model is selected and spawned when
                                    // no model is in use.
                                    data.state = 0;
                                    data.info.VideoNum = -1;
                                    
                                    if (Global.gPlayerData.CarModelUseId == 0)
                                    {
                                        Global.gPlayerData.CarModelUseId = data.info.ID;
                                        CreateCarModel();
                                    }
                                }
                                else
                                {
                                    data.state = 1;
                                }
                            }
                            else
                            {
                                data.state = 0;
                            }
                            // Replaces the dictionary entry with a fresh CarModelInfo that holds
                            // the possibly updated VideoNum, while data.info still points at the
                            // earlier object.
                            Global.gPlayerData.CarModelDataDic[data.info.ID] = new CarModelInfo(data.info.ID, 1, data.info.VideoNum);
                        }
                        else
                        {
                            // Unowned models get an info with VideoNum 0 that is not put in the
                            // player dictionary until a video is counted or UpdateCarmodelUIData
                            // stores it.
                            data.info = new CarModelInfo(desc.id, 1, 0);
                            data.state = 1;
                        }
                    }
                    else
                    {
                        // Padding cell: info is not set here, and the other grid loops skip state
                        // 2 or cells without info.
                        data.state = 2;
                    }
                    list.Add(data);
                }
                m_UICarModelDataList.Add(list);
            }
        }
    }

    /// <summary>
    /// Puts the given object into the cell with the same model ID. It stores a new player entry
    /// only when none exists and leaves an existing entry as is. The grid must already be built,
    /// since there is no null check.
    /// </summary>
    public void UpdateCarmodelUIData(CarModelData data)
    {
        for (int i = 0; i < m_UICarModelDataList.Count; i++)
        {
            List<CarModelData> list = m_UICarModelDataList[i];
            for (int j = 0; j < list.Count; j++)
            {
                if (list[j].state != 2)
                {
                    if (list[j].info.ID == data.info.ID)
                    {
                        list[j] = data;
                        if (!Global.gPlayerData.CarModelDataDic.ContainsKey(data.info.ID))
                        {
                            Global.gPlayerData.CarModelDataDic.Add(data.info.ID, new CarModelInfo(data.info.ID, 1, data.info.VideoNum));
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlocks at most one model of the type per call. It returns true when a model was unlocked.
    /// </summary>
    public bool JudgeOpenCarModel(CarModelOpenType type)
    {
        // Stays -1 for types without a case, such as Type08, so only descriptors with openValue at
        // or below -1 could match.
        int value = -1;
        switch (type)
        {
            case CarModelOpenType.Type01://签到指数
                value = Global.gPlayerData.signInDays;
                break;
            case CarModelOpenType.Type02://最大车模ID
                value = Global.gPlayerData.iMaxLockedCarId;
                break;
            case CarModelOpenType.Type03://单机地图
                value = Global.gPlayerData.IMapLevel;
                break;
            case CarModelOpenType.Type04://竞技场
                value = Global.gPlayerData.IMatchMapLevel;
                break;
            case CarModelOpenType.Type05://无尽距离
                value = (int)Global.gPlayerData.iMaxEndlessDistance;
                break;
            case CarModelOpenType.Type06://玩家等级
                value = Global.gPlayerData.iPlayerLv;
                break;
            case CarModelOpenType.Type07://已观看的广告数
                value = Global.gPlayerData.iAdCoin;
                break;
            default:
                break;
        }
        // The value is compared with the openValue of each descriptor of this type.
        CarModelDesc desc = JudgeLoginGetCarModel(type, value);
        if (desc.id > 0 )
        {
            // When the player has no model in use, the new one is selected and spawned before it
            // is recorded.
            if (Global.gPlayerData.CarModelUseId == 0)
            {
                Global.gPlayerData.CarModelUseId = desc.id;
                CreateCarModel();
            }
            // Add cannot meet an existing key, because JudgeLoginGetCarModel skips IDs the player
            // owns.
            Global.gPlayerData.CarModelDataDic.Add(desc.id, new CarModelInfo(desc.id, 1, 0));
            ThirdPartAppLogEventTool.SendGetItem("获得车模", "获得车模", "其他方式解锁", Global.gPlayerData.CarModelDataDic.Count);
            ThirdPartEventTool.UnitCarModelNum(Global.gPlayerData.CarModelDataDic.Count);
            // The grid is rebuilt before the server sync and the event, so listeners read the new
            // state.
            InitCarModelUIData(true);
            ServerMgr.GetInstance().SendServerCarModelData();
            EventManager.Trigger("UpdateOpenCarModel");
            return true;
        }
        return false;
    }

    //显示UI上看到的车模
    public void ShowUICarModel()
    {
        Debug.Log("Show car model");
        // m_UICarModelRoot exists from Init. The panel camera is checked for null because
        // GameObject.Find returns null when no such object is in the scene.
        m_UICarModelRoot.gameObject.SetActive(true);
        if (m_UICarModelPanelCameraObj != null)
        {
            m_UICarModelPanelCameraObj.SetActive(true);
        }
    }

    public void HideUICarModel()
    {
        Debug.Log("Hide car model");
        m_UICarModelRoot.gameObject.SetActive(false);
        if (m_UICarModelPanelCameraObj != null)
        {
            m_UICarModelPanelCameraObj.SetActive(false);
        }
    }

    public void ShowCarModel()
    {
        // Toggles only the two UI cameras; the model roots stay as they are.
        if (m_UICarModelCameraObj != null)
        {
            m_UICarModelCameraObj.SetActive(true);
        }
        if (m_UICarCameraObj != null)
        {
            m_UICarCameraObj.SetActive(true);
        }
    }

    public void HideCarModel()
    {
        if (m_UICarModelCameraObj != null)
        {
            m_UICarModelCameraObj.SetActive(false);
        }
        if (m_UICarCameraObj != null)
        {
            m_UICarCameraObj.SetActive(false);
        }
    }

    public void PlayHuDong()
    {
        if (m_CurModel != null)
        {
            m_CurModel.PlayHuDong();
        }
    }

    public void PlayUIHuDong()
    {
        // Locked preview models never play their interaction.
        if (m_CurUIModel != null && !m_CurUIModel.IsLock)
        {
            m_CurUIModel.PlayHuDong();
        }
    }

    //创建单机游戏的车模
    public void CreateCarModel()
    {
        // Replaces the previous model, so only one exists under m_CarModelRoot.
        if (m_CurModel != null)
        {
            GameObject.Destroy(m_CurModel.gameObject);
            m_CurModel = null;
        }
        // Loads the prefab named by the descriptor of Global.gPlayerData.CarModelUseId, so that ID
        // must be set first, as JudgeOpenCarModel and InitCarModelUIData do.
        GameObject obj = ResourceMgr.LoadCarCharacter(Game.TableMgr.GetInstance().GetCarModelDesc(Global.gPlayerData.CarModelUseId).model);
        Util.SetParent(obj, m_CarModelRoot);
        obj.transform.localEulerAngles = new Vector3(0, 180, 0);
        obj.ChangeLayer(LayerMask.NameToLayer("UICar")); //调整层级为UICar
        m_CurModel = obj.AddMissingComponent<CarModel>();
    }

    //创建UI场景车模
    public void CreateUICarModel(int id, bool isLock = false)
    {
        if (m_CurUIModel != null)
        {
            GameObject.Destroy(m_CurUIModel.gameObject);
            m_CurUIModel = null;
        }
        // Any table ID can be previewed here, owned or not; isLock decides whether it animates.
        GameObject obj = ResourceMgr.LoadCarCharacter(Game.TableMgr.GetInstance().GetCarModelDesc(id).model);
        Util.SetParent(obj, m_UICarModelRoot);
        obj.transform.localEulerAngles = new Vector3(0, 180, 0);
        m_CurUIModel = obj.AddMissingComponent<CarModel>();
        m_CurUIModel.IsLock = isLock;
        if (!isLock)
        {
            m_CurUIModel.PlayHuDong();
        }
        else
        {
            StopUICarModelAnimation();
        }
    }

    public void StopUICarModelAnimation()
    {
        if (m_CurUIModel != null)
        {
            m_CurUIModel.StopAnimation();
        }
    }

    #region 单例
    private static CarModelMgr g_Instance;
    public static CarModelMgr GetInstance()
    {
        // Init runs once, on first access, so the named cameras must be in the scene by then or
        // they stay null.
        if (g_Instance == null)
        {
            g_Instance = new CarModelMgr();
            g_Instance.Init();
        }
        return g_Instance;
    }
    #endregion

    private void Init()
    {
        m_CarModelRoot = new GameObject("CarModelRoot");//单机车模父节点
        m_CarModelRoot.transform.position = new Vector3(30f, 0f, 0);
        m_CarModelRoot.transform.eulerAngles = Vector3.zero;
        m_UICarModelRoot = new GameObject("UICarModelRoot");
        m_UICarModelRoot.transform.position = new Vector3(-0.046f, 1.401f, -0.74f);
        m_UICarModelRoot.transform.localEulerAngles = new Vector3(-8.5f, 90f, -83f);
        m_UICarModelRoot.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        
        m_UICarModelCameraObj = GameObject.Find("UICarModelCamera");
        m_UICarModelPanelCameraObj = GameObject.Find("UICarModelPanelCamera");
        // The panel camera starts hidden and only ShowUICarModel shows it.
        if (m_UICarModelPanelCameraObj != null)
        {
            m_UICarModelPanelCameraObj.SetActive(false);
        }
        m_UICarCameraObj = GameObject.Find("UICarCamera");


        // Stat unlocks run first, so the grid built next already includes them.
        InitGetCarModel();
        InitCarModelUIData();
    }

    private void InitGetCarModel()
    {
        // Type01 to Type07 are numbered in a row. Type08 unlocks through UpdateCarModelVideoNum.
        for (int i = (int)CarModelOpenType.Type01; i <= (int)CarModelOpenType.Type07; i++)
        {
            // One call per type unlocks at most one model of that type, so a second qualifying
            // model of the same type waits for a later JudgeOpenCarModel call.
            JudgeOpenCarModel((CarModelOpenType)i);
        }
    }

    /// <summary>
    /// Returns the first descriptor of this type, in table order, that the value reaches and the
    /// player does not own yet. Otherwise it returns a new empty descriptor.
    /// </summary>
    private CarModelDesc JudgeLoginGetCarModel(CarModelOpenType type, int value)
    {
        CarModelDesc desc = new CarModelDesc();
        Dictionary<int, CarModelInfo> dic = Global.gPlayerData.CarModelDataDic;
        List<CarModelDesc> descList = GetCarModelDescByType(type);
        for (int i = 0; i < descList.Count; i++)
        {

            // Example: value 5 with openValues 3, 5 and 8 picks the 3; if the 3 is owned it picks
            // the 5. The 8 never qualifies.
            if (value < descList[i].openValue || dic.ContainsKey(descList[i].id))
            {
                continue;
            }
            desc = descList[i];
            break;
        }
        return desc;
    }

    //根据解锁类型拿到车模
    public List<CarModelDesc> GetCarModelDescByType(CarModelOpenType type)
    {
        // Filters the whole table on every call and keeps table order.
        List<CarModelDesc> descList = new List<CarModelDesc>();
        List<CarModelDesc> allList = Game.TableMgr.GetInstance().GetCarModelDescList();
        for (int i = 0; i < allList.Count; i++)
        {
            if (allList[i].openCondition == (int)type)
            {
                descList.Add(allList[i]);
            }
        }
        return descList;
    }
    //根据调整属性类型拿到属性增幅值
    public float GetCarModelAddBuffByType(CarModelAttributeType type)
    {
        // Sums attValue over the attributes of each owned, unlocked model (VideoNum <= 0) whose
        // attType equals the type, then divides by 100. Example: two matches of 5 and 10 give
        // 0.15, and no models give 0.
        Dictionary<int, CarModelInfo> dic = Global.gPlayerData.CarModelDataDic;
        float addBuff = 0;
        if (dic.Count > 0)
        {
            foreach (KeyValuePair<int,CarModelInfo> pair in dic)
            {
                if (pair.Value.VideoNum<=0)
                {
                    CarModelDesc desc = Game.TableMgr.GetInstance().GetCarModelDesc(pair.Key);
                    // attType and attValue are read as parallel arrays with the same index.
                    for (int i = 0; i < desc.attType.Length; i++)
                    {
                        if (desc.attType[i] == (int)type)
                        {
                            addBuff += desc.attValue[i];
                        }
                    }
                }
            }
        }
        addBuff = addBuff / 100f;
        
        return addBuff;
    }

    /// <summary>
    /// Reports whether the player holds at least one unlocked model; pending video entries with a
    /// positive VideoNum do not count.
    /// </summary>
    public bool JudgeOpenCarModel()
    {
        bool hasOpenModel = false;
        Dictionary<int,CarModelInfo> dic = Global.gPlayerData.CarModelDataDic;
        if (dic.Count > 0)
        {
            foreach (KeyValuePair<int, CarModelInfo> pair in dic)
            {
                if (pair.Value.VideoNum <= 0)
                {
                    hasOpenModel = true;
                    break;
                }
            }
        }
        return hasOpenModel;
    }
}
