/*
 * Keeps one player's save in step with a remote HTTP endpoint. It decides whether local or server
 * data wins, rewrites local state from server values, and uploads local state as a signed JSON
 * post. After login, LoginData and ServerData must be set before JudgeServerData runs.
 * JudgeServerData then takes one of three paths: upload everything for a fresh server record,
 * overwrite local fields when the server is further ahead, or upload only when local values have
 * grown or currency differs. Both senders share one last-send timestamp that allows roughly one
 * post a minute, lazily built headers, and reusable JSON array buffers that are cleared and
 * refilled on every build, while replies go to caller callbacks or to OnHttpBack.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using Tools;
using UnityEngine;
using System.Text;
using Game;
using static ThirdPartNotifacation;

/// <summary>
/// Singleton reached through GetInstance. Its methods read and write Global.gPlayerData directly
/// rather than keeping their own copy of player state, so every upload reflects whatever the game
/// has stored at the moment of the call.
/// </summary>
public class ServerMgr
{
    // 我们数据系统上面提供CN的TOKEN信息
    private const string m_cfg_CNTokenUrl = "https://appgame.example/miniGameFB/option.do";
    /// <summary>
    /// Test endpoint. It replaces the endpoint above when LoadingMgr.Inst.isDebug is true at the
    /// moment GetInstance first creates the instance.
    /// </summary>
    private const string m_Test_cfg_CNTokenUrl = "http://test-game.example:8080/miniGameFB/option.do";



    /// <summary>
    /// Backing field of ServerData, the server's copy of the role data. JudgeServerData,
    /// CompareLocalPlayerData and CompareData read it, so it must be assigned before they run.
    /// While it is null, JudgeServerData and CompareData throw, and CompareLocalPlayerData only
    /// logs each failing block.
    /// </summary>
    private PlayerServerData m_PlayerServerData;
    /// <summary>
    /// Static because the static GetInstance assigns it. It is written only when the instance is
    /// created, so it stays fixed for the rest of the session.
    /// </summary>
    private static string m_cfgUrl;

    /// <summary>
    /// Minimum gap, in whole seconds, between two accepted posts. SendHttpToServer and
    /// SendServerAlone both check against it.
    /// </summary>
    private const float m_SendIntervalTime = 60f;
    /// <summary>
    /// Tick count of the last accepted post, shared by both senders. It starts at zero, so the
    /// first post of a session always passes the interval check.
    /// </summary>
    private long m_CurSendTime;

    //服务器返回的数据
    public TokenDesc LoginData = null;

    public bool IsJudgeData = false;
    public bool IsLoadingTables = false;

    private static ServerMgr g_Instance;
    /// <summary>
    /// Creates the instance lazily on first use and picks the endpoint at that same moment.
    /// Changing the debug flag later does not switch the URL.
    /// </summary>
    public static ServerMgr GetInstance()
    {
        if (null == g_Instance)
        {
            g_Instance = new ServerMgr();
            if (LoadingMgr.Inst.isDebug)
            {
                m_cfgUrl = m_Test_cfg_CNTokenUrl;
            }
            else
            {
                m_cfgUrl = m_cfg_CNTokenUrl;
            }
        }

        return g_Instance;
    }

    public PlayerServerData ServerData
    {
        get
        {
            return m_PlayerServerData;
        }

        set
        {
            m_PlayerServerData = value;
        }
    }

    #region 客户端与服务端数据交互
    /// <summary>
    /// Chooses the sync direction. If the login reply shows map level 1 and player level 1, the
    /// server record is treated as new and the full local state is uploaded, even when the local
    /// save is also at level 1. Otherwise, if the local map or player level is below ServerData's,
    /// the server wins: local 3 against server 5 overwrites local. In every other case CompareData
    /// uploads only if something changed. Nothing happens while LoginData is null.
    /// </summary>
    public void JudgeServerData()
    {
        if (LoginData != null)
        {
            if (LoginData.result.roledata.mapLevel == 1 && LoginData.result.roledata.playerLevel == 1)
            {
                //服务器第一次上传数据
                SendInitServerPlayerData();
            }
            else if (Global.gPlayerData.IMapLevel < ServerData.mapLevel || Global.gPlayerData.iPlayerLv < ServerData.playerLevel) 
            {
                // Server is ahead on map or player level, so its values replace the local ones
                // field by field.
                CompareLocalPlayerData();
            }
            else
            {
                // Local levels are at least the server's, so local data may need uploading.
                CompareData();
            }
        }
    }

    //以服务器数据为准改写本地
    public void CompareLocalPlayerData()
    {
        // Each field is copied inside its own try block, so a malformed or missing server value
        // only skips that field. The remaining fields still apply, and SaveData runs at the end
        // regardless of how many blocks failed.
        PlayerData localPlayerData = Global.gPlayerData;
        try {

            // The server sends money as a string, so it is parsed to decimal first. The refresh
            // event fires only when the value actually changes.
            decimal serverMoney = Util.Str2Decimal( ServerData.money);
            if (serverMoney != localPlayerData.nOwnMoney)
            {
                localPlayerData.nOwnMoney = serverMoney;
                EventManager.Trigger("RefreshOwnMoneyText",serverMoney, 0m);
            }
        }
        catch(Exception ex)
        {
            Debugger.Log(ex);
        }
        try
        {
            if (ServerData.diamond != localPlayerData.iOwnDiamond)
            {
                localPlayerData.iOwnDiamond = ServerData.diamond;
                EventManager.Trigger("RefreshDiamondText", ServerData.diamond, ServerData.diamond);
            }
        }
        catch(Exception ex)
        {
            Debugger.Log(ex);
        }
        try
        {
            if (ServerData.adCoin != localPlayerData.iAdCoin)
            {
                localPlayerData.iAdCoin = ServerData.adCoin;
                EventManager.Trigger("RefreshAdCoinText");
            }
        }
        catch(Exception ex)
        {
            Debugger.Log(ex);
        }
        try
        {
            if (ServerData.join_count != localPlayerData.join_count)
            {
                localPlayerData.join_count = ServerData.join_count;
            }
        }
        catch(Exception ex)
        {
            Debugger.Log(ex);
        }

        try
        {
            // A differing player level marks the guide as complete before the new level is
            // applied. It also raises the level-up refresh and flags the bag as new.
            if (ServerData.playerLevel != localPlayerData.iPlayerLv)
            {
                localPlayerData.iGuideId = GuideEnum.Complete;
                GuideMgr.Inst.InitGuide(localPlayerData.iGuideId);

                localPlayerData.iPlayerLv = ServerData.playerLevel;
                EventManager.Trigger("RefreshPlayerLevelUp");
                Global.gPlayerData.NewBag = true;
            }
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
        }

        try
        {

            // First tries the typed form, where position comes from list order: the third element
            // sets curItemCarId[2]. A list longer than the local array throws, and control drops
            // into the string fallback below.
            List<CarInfo> carInfoList  = JsonMapper.ToObject<List<CarInfo>>(ServerData.carInfoList);
            if (carInfoList != null)
            {
                for (int i = 0; i < carInfoList.Count; i++)
                {
                    Global.gPlayerData.curItemCarId[i] = carInfoList[i].level;
                }
            }
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
            try
            {
                // Fallback for the format the upload builders write. Each element is an object
                // whose first value is "pos;carId", so "3;7" sets curItemCarId[3] to 7.
                JsonData initJson = JsonMapper.ToObject(ServerData.carInfoList);
                if (initJson != null)
                {
                    for (int i = 0; i < initJson.Count; i++)
                    {
                        JsonData tempData = initJson[i][0];
                        int[] items = Util.Str2IntArray(tempData.ToString(), ';');
                        Global.gPlayerData.curItemCarId[items[0]] = items[1];
                    }
                }
            }
            catch (Exception ex2)
            {
                Debugger.Log(ex2);
            }
        }
         
        //剩余抽奖次数
        try
        {
            // Spin count, endless-race count and best distance are copied unconditionally, with no
            // change check and no refresh event.
            localPlayerData.SpinRewardNum = ServerData.spinFreeNum;
        }catch(Exception ex)
        {
            Debugger.Log(ex);
        }

        try
        {
            Global.gPlayerData.iCurEndlessNum = ServerData.distanceRaceNum;
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
        }

        try
        {
            Global.gPlayerData.iMaxEndlessDistance = (float)ServerData.distanceMax;
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
        }
        try
        {
            // Any map level above 1 also forces the guide to complete, so a restored player is not
            // sent back through the tutorial.
            Global.gPlayerData.IMapLevel = ServerData.mapLevel;
            if (ServerData.mapLevel > 1)
            {
                localPlayerData.iGuideId = GuideEnum.Complete;
                GuideMgr.Inst.InitGuide(localPlayerData.iGuideId);
            }
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
        }
        try
        {
            Global.gPlayerData.IMatchMapLevel = ServerData.matchMapLevel;
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
        }

        try
        {
            // The server's highest unlocked car also becomes the car in use, replacing the local
            // selection.
            Global.gPlayerData.iMaxLockedCarId = ServerData.maxLockedCarId;
            Global.gPlayerData.iCurUsedCarId = ServerData.maxLockedCarId;
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
        }

        //设置任务数据
        try
        {
            // Tasks are only added when their ID is not already in TaskInfoDic. Existing local
            // progress is kept, not overwritten.
            List<TaskInfo> taskInfoList = JsonMapper.ToObject<List<TaskInfo>>(ServerData.taskInfoList);
            if (taskInfoList != null)
            {
                for (int i = 0; i < taskInfoList.Count; i++)
                {
                    TaskInfo taskInfo = taskInfoList[i];
                    TaskDesc taskDesc = TableMgr.GetInstance().GetTaskDesc(taskInfo.taskID);

                    int taskID = taskInfo.taskID;
                    // complete_condition is "key|total". For "4|10", key is 4 and total is 10, and
                    // a task flagged complete gets currentNum 10 no matter what count the server
                    // sent.
                    string[] conditionParts = taskDesc.complete_condition.Split(new char[] { '|' });
                    int key = int.Parse(conditionParts[0]);
                    int totalNum = int.Parse(conditionParts[1]);
                    int currentNum;

                    if (taskInfo.isComplate == 1)
                    {
                        currentNum = totalNum;
                    }
                    else
                    {
                        currentNum = taskInfo.curNum;
                    }
                    bool isGet = taskInfo.isGet == 1;

                    if (!Global.gPlayerData.TaskInfoDic.ContainsKey(taskID))
                    {
                        TaskProgressInfo info = new TaskProgressInfo(taskDesc.task_id, taskDesc.task_type, taskDesc.task_subtype,
                        key, totalNum, currentNum, isGet);
                        Global.gPlayerData.TaskInfoDic.Add(taskID, info);
                    }
                }
            }
        }

        catch (Exception ex)
        {
            Debugger.Log(ex);
            try
            {
                JsonData initJson = JsonMapper.ToObject(ServerData.taskInfoList);
                if (initJson != null)
                {
                    for (int i = 0; i < initJson.Count; i++)
                    {
                        // Fallback string is "taskID;isGet;isComplete;curNum", as the upload
                        // builders write it. For "12;0;1;3", task 12 is not collected, and because
                        // it is complete its currentNum becomes the table total, so the 3 is
                        // ignored.
                        JsonData tempData = initJson[i][0];
                        int[] items = Util.Str2IntArray(tempData.ToString(), ';');


                        TaskDesc taskDesc = TableMgr.GetInstance().GetTaskDesc(items[0]);

                        int taskID = items[0];
                        string[] conditionParts = taskDesc.complete_condition.Split(new char[] { '|' });
                        int key = int.Parse(conditionParts[0]);
                        int totalNum = int.Parse(conditionParts[1]);
                        int currentNum;

                        if (items[2] == 1)
                        {
                            currentNum = totalNum;
                        }
                        else
                        {
                            currentNum = items[3];
                        }

                        bool isGet = items[1] == 1;

                        if (!Global.gPlayerData.TaskInfoDic.ContainsKey(taskID))
                        {
                            TaskProgressInfo info = new TaskProgressInfo(taskDesc.task_id, taskDesc.task_type, taskDesc.task_subtype,
                            key, totalNum, currentNum, isGet);
                            Global.gPlayerData.TaskInfoDic.Add(taskID, info);
                        }
                    }
                }
            }
            catch (Exception ex2)
            {
                Debugger.Log(ex2);
            }
        }
        try
        {
            List<CarBuyNum> carBuyNumList = JsonMapper.ToObject<List<CarBuyNum>>(ServerData.carBuyNumList);
            if (carBuyNumList != null)
            {
                for (int i = 0; i < carBuyNumList.Count; i++)
                {
                    // Car IDs are 1-based while the array is 0-based. carID 2 with buyNum 5 stores
                    // 5 in buyCarsNum[1]. A carID of 0 throws and falls through to the fallback.
                    Global.gPlayerData.buyCarsNum[carBuyNumList[i].carID - 1] = carBuyNumList[i].buyNum;
                }
            }
        }

        catch (Exception ex)
        {
            Debugger.Log(ex);
            try
            {
                JsonData initJson = JsonMapper.ToObject(ServerData.carBuyNumList);
                if (initJson != null)
                {
                    for (int i = 0; i < initJson.Count; i++)
                    {
                        JsonData tempData = initJson[i][0];
                        int[] carBuyNum = Util.Str2IntArray(tempData.ToString(), ';');

                        // Same mapping for the "carID;buyNum" string form: "2;5" stores 5 in
                        // buyCarsNum[1].
                        Global.gPlayerData.buyCarsNum[carBuyNum[0] - 1] = carBuyNum[1];
                    }
                }
            }
            catch (Exception ex2)
            {
                Debugger.Log(ex2);
            }
        }
        try
        {
            // Every item ID that ShopMgr returns for the server's buff level is marked bought with
            // 1. IDs it does not return keep their current entries.
            List<int> addIDList = ShopMgr.GetInstance().GetItemIDListByLevelAndType(ServerData.carAddBuffLevel, ShopItemEffectType.Add);
            for (int i = 0; i < addIDList.Count; i++)
            {
                Global.gPlayerData.buyItemDic[addIDList[i]] = 1;
            }
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
        }

        try
        {
            List<int> discountIDList = ShopMgr.GetInstance().GetItemIDListByLevelAndType(ServerData.carReducePriceLevel, ShopItemEffectType.Discount);
            for (int i = 0; i < discountIDList.Count; i++)
            {
                Global.gPlayerData.buyItemDic[discountIDList[i]] = 1;
            }
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
        }

        try
        {
            // Speed-up time goes through ChangeSpeedUp rather than a plain assignment, while the
            // five-times earning time below is assigned directly.
            Global.gPlayerData.ChangeSpeedUp(ServerData.twoSpeedTime);
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
        }

        try
        {
            Global.gPlayerData.Money5Time = ServerData.fiveEarningTime;
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
        }
        try
        {
            Global.gPlayerData.CarModelUseId = ServerData.carModelUseId;
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
        }

        try
        {
            // Car model entries are "ID;Level;VideoNum". Only IDs missing from CarModelDataDic are
            // added; an ID already present keeps its local level and video count.
            JsonData initJson = JsonMapper.ToObject(ServerData.carModelDataList);
            if (initJson != null)
            {
                for (int i = 0; i < initJson.Count; i++)
                {
                    JsonData tempData = initJson[i][0];
                    int[] items = Util.Str2IntArray(tempData.ToString(), ';');

                    CarModelInfo info = new CarModelInfo(items[0], items[1], items[2]);

                    if (!Global.gPlayerData.CarModelDataDic.ContainsKey(info.ID))
                    {
                        Global.gPlayerData.CarModelDataDic.Add(info.ID, info);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debugger.Log(ex);
        }

        // Persists the merged state once, after every block has run.
        Global.gPlayerData.SaveData();
    }

    /// <summary>
    /// 首次上传用户数据
    /// </summary>
    public void SendInitServerPlayerData(string type = "UP", System.Action<string> SuccessCallback = null, System.Action<string> ErrorCallBack = null)
    {
        // Builds a full snapshot of the local player and posts it. type becomes opType, and null
        // callbacks fall back to OnHttpBack and OnHttpFail inside SendHttpToServer. CompareData
        // builds the same payload, so any format change must be made in both places, and in
        // SendServerAlone for the shared lists.
        PlayerServerData data = new PlayerServerData();
        // Format "0" drops the fractional digits, so 1234.6 is sent as "1235".
        data.money = Global.gPlayerData.nOwnMoney.ToString("0");
        data.diamond = Global.gPlayerData.iOwnDiamond;
        data.adCoin = Global.gPlayerData.iAdCoin;
        data.playerLevel = Global.gPlayerData.iPlayerLv;
        data.maxLockedCarId = Global.gPlayerData.iMaxLockedCarId;
        // Parking places are not stored on the player. They are looked up from the level table for
        // the current player level.
        data.parkingPlace = Game.TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv).max_plane;

        //车辆信息
        int carInfoListLength = Global.gPlayerData.curItemCarId.Length;
        // Shared buffer, cleared so the previous build's entries are not resent. Every slot is
        // written, including ones with no car. Slot 0 holding car 5 becomes {"pos":"0;5"}.
        carInfoList.Clear();
        for (int i = 0; i < carInfoListLength; i++)
        {
            JsonData sendCarInfo = new JsonData();
            sendCarInfo["pos"] = i + ";" + Global.gPlayerData.curItemCarId[i];
            carInfoList.Add(sendCarInfo);
        }
        data.carInfoList = JsonMapper.ToJson(carInfoList);

        data.spinFreeNum = Global.gPlayerData.SpinRewardNum;
        data.distanceRaceNum = Global.gPlayerData.iCurEndlessNum;
        data.distanceMax = Global.gPlayerData.iMaxEndlessDistance;
        data.mapLevel = Global.gPlayerData.IMapLevel;
        data.matchMapLevel = Global.gPlayerData.IMatchMapLevel;

        //任务数据
        Dictionary<int, TaskProgressInfo> taskInfoDic = Global.gPlayerData.TaskInfoDic;
        taskInfoList.Clear();
        string taskFormat = "{0};{1};{2};{3}";
        int isGet = 0;
        int isComplate = 0;
        foreach (KeyValuePair<int, TaskProgressInfo> pair in taskInfoDic)
        {
            // A task is sent only if its reward was collected, it shows a red point (sent as
            // complete), or it has progress above zero. Untouched tasks are left out.
            if (pair.Value.IsGet || pair.Value.JudgeShowRedPoint() || pair.Value.currentNum > 0)
            {
                JsonData sendtaskInfo = new JsonData();
                isGet = 0;
                isComplate = 0;
                if (pair.Value.IsGet)
                {
                    isGet = 1;
                }
                if (pair.Value.JudgeShowRedPoint())
                {
                    isComplate = 1;
                }
                int curNum = pair.Value.currentNum;
                // A collected, complete task 12 with progress 10 is sent as "12;1;1;10". This is
                // the string CompareLocalPlayerData's fallback parses.
                string taskValue = string.Format(taskFormat, pair.Key, isGet, isComplate, curNum);
                sendtaskInfo["taskID"] = taskValue;
                taskInfoList.Add(sendtaskInfo);
            }
        }
        data.taskInfoList = JsonMapper.ToJson(taskInfoList);
        //购买车辆信息
        carBuyNumList.Clear();
        string carBuyFormat = "{0};{1}";
        // Only cars bought at least once are listed, with the 1-based ID index+1. Five purchases
        // in slot 1 give "2;5".
        for (int i = 0; i < Global.gPlayerData.buyCarsNum.Length; i++)
        {
            if (Global.gPlayerData.buyCarsNum[i] > 0)
            {

                JsonData carbuyNum = new JsonData();
                int carID = i + 1;
                int buyNum = Global.gPlayerData.buyCarsNum[i];

                string carBuyValue = string.Format(carBuyFormat, carID, buyNum);
                carbuyNum["carID"] = carBuyValue;
                carBuyNumList.Add(carbuyNum);
            }
        }
        data.carBuyNumList = JsonMapper.ToJson(carBuyNumList);

        // Buff and discount levels come from ItemMgr's record of bought shop items, not from a
        // field on the player data.
        data.carAddBuffLevel = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Add);

        data.carReducePriceLevel = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Discount);

        // Both timers are narrowed to int by the cast before sending.
        data.twoSpeedTime = (int)Global.gPlayerData.SpeedUpTime;
        data.fiveEarningTime = (int)Global.gPlayerData.Money5Time;

        data.carModelUseId = Global.gPlayerData.CarModelUseId;


        m_CarModelDataList.Clear();
        Dictionary<int, CarModelInfo> carModelDataDic = Global.gPlayerData.CarModelDataDic;
        foreach (KeyValuePair<int, CarModelInfo> pair in carModelDataDic)
        {
            JsonData carModelData = new JsonData();
            // Each car model goes out as "ID;Level;VideoNum", the format the readers split on ';'.
            carModelData["carModelData"] = pair.Value.ID + ";" + pair.Value.Level + ";" + pair.Value.VideoNum;
            m_CarModelDataList.Add(carModelData);
        }
        data.carModelDataList = JsonMapper.ToJson(m_CarModelDataList);

        // The post can still be refused by the one-minute throttle. In that case only
        // ErrorCallBack hears about it.
        SendHttpToServer(data,  type,  SuccessCallback,  ErrorCallBack);

    }


    /// <summary>
    /// 单独发送用户存服务器数据
    /// </summary>
    #region 单项
    /// <summary>
    /// 钻石
    /// </summary>
    public void SendServerDiamond(int diamond)
    {
        // The standard single-send payload already reads the current diamond count from the player
        // data.
        SendServerAlone(null);
    }

    /// <summary>
    /// 角色等级
    /// </summary>
    public void SendServerPlayerLevel(int playerLevel)
    {
        // Player level is part of the standard single-send payload.
        SendServerAlone(null);
    }

    /// <summary>
    /// 最大停车位
    /// </summary>
    public void SendServerParkingPlace(int num)
    {
        // Parking places are recomputed from the level table inside the standard payload.
        SendServerAlone(null);
    }

    /// <summary>
    /// 车辆信息列表
    /// </summary>
    public void SendServerCarInfoList()
    {
        // The car slot list is not part of the standard payload, so it is supplied through the
        // extra-field dictionary. It arrives there as JSON text and is sent as a string field.
        carInfoList.Clear();
        int carInfoListLength = Global.gPlayerData.curItemCarId.Length;
        for (int i = 0; i < carInfoListLength; i++)
        {
            JsonData carInfo = new JsonData();
            carInfo["pos"] = i + ";" + Global.gPlayerData.curItemCarId[i];
            carInfoList.Add(carInfo);
        }
        string carinfoList = JsonMapper.ToJson(carInfoList);

        // Scratch dictionary shared by the single-field senders. Clearing it keeps entries from an
        // earlier call out of this request.
        m_AloneDataDic.Clear();
        m_AloneDataDic["carInfoList"] = carinfoList;
        SendServerAlone(m_AloneDataDic);
    }

    //机甲数据纪录
    public void SendServerCarModelData()
    {
        // Car model data and the car model in use are both part of the standard payload.
        SendServerAlone(null, "UP", null, null);
    }


    /// <summary>
    /// 比较数据
    /// </summary>
    public void CompareData(string type = "UP", System.Action<string> SuccessCallback = null, System.Action<string> ErrorCallBack = null)
    {
        // Uploads when local is ahead on any monotonic value (levels, best distance, timers, shop
        // levels), or when money or diamonds differ in either direction. Local level 8 against
        // server 7 uploads. Local diamonds 50 against server 60 also uploads, pushing the lower
        // local count. Adcoins, tasks and car lists never trigger an upload on their own.
        int carAddBuffLevel = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Add);

        int carReducePriceLevel = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Discount);
        //判断是否完全相等
        if (Global.gPlayerData.iPlayerLv > ServerData.playerLevel ||
            Global.gPlayerData.iMaxEndlessDistance > ServerData.distanceMax ||
            Global.gPlayerData.IMapLevel > ServerData.mapLevel ||
            Global.gPlayerData.SpeedUpTime > ServerData.twoSpeedTime ||
            Global.gPlayerData.Money5Time > ServerData.fiveEarningTime ||
            carAddBuffLevel > ServerData.carAddBuffLevel ||
            carReducePriceLevel > ServerData.carReducePriceLevel ||
            Global.gPlayerData.nOwnMoney != Util.Str2Decimal(ServerData.money) ||
            Global.gPlayerData.iOwnDiamond != ServerData.diamond ||
            Global.gPlayerData.IMatchMapLevel > ServerData.matchMapLevel)
        {
            //上传
            PlayerServerData data = new PlayerServerData();
            // Same snapshot as SendInitServerPlayerData, built into the same shared buffers.
            data.money = Global.gPlayerData.nOwnMoney.ToString("0");
            data.diamond = Global.gPlayerData.iOwnDiamond;
            data.adCoin = Global.gPlayerData.iAdCoin;
            data.playerLevel = Global.gPlayerData.iPlayerLv;
            data.maxLockedCarId = Global.gPlayerData.iMaxLockedCarId;
            data.parkingPlace = Game.TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv).max_plane;

            //车辆信息
            int carInfoListLength = Global.gPlayerData.curItemCarId.Length;
            carInfoList.Clear();
            for (int i = 0; i < carInfoListLength; i++)
            {
                JsonData sendCarInfo = new JsonData();
                sendCarInfo["pos"] = i + ";" + Global.gPlayerData.curItemCarId[i];
                carInfoList.Add(sendCarInfo);
            }
            data.carInfoList = JsonMapper.ToJson(carInfoList);

            data.spinFreeNum = Global.gPlayerData.SpinRewardNum;
            data.distanceRaceNum = Global.gPlayerData.iCurEndlessNum;
            data.distanceMax = Global.gPlayerData.iMaxEndlessDistance;
            data.mapLevel = Global.gPlayerData.IMapLevel;
            data.matchMapLevel = Global.gPlayerData.IMatchMapLevel;

            //任务数据
            Dictionary<int, TaskProgressInfo> taskInfoDic = Global.gPlayerData.TaskInfoDic;
            taskInfoList.Clear();
            string taskFormat = "{0};{1};{2};{3}";
            int isGet = 0;
            int isComplate = 0;
            foreach (KeyValuePair<int, TaskProgressInfo> pair in taskInfoDic)
            {
                if (pair.Value.IsGet || pair.Value.JudgeShowRedPoint() || pair.Value.currentNum > 0)
                {
                    JsonData sendtaskInfo = new JsonData();
                    isGet = 0;
                    isComplate = 0;
                    if (pair.Value.IsGet)
                    {
                        isGet = 1;
                    }
                    if (pair.Value.JudgeShowRedPoint())
                    {
                        isComplate = 1;
                    }
                    int curNum = pair.Value.currentNum;
                    string taskValue = string.Format(taskFormat, pair.Key, isGet, isComplate, curNum);
                    sendtaskInfo["taskID"] = taskValue;
                    taskInfoList.Add(sendtaskInfo);
                }
            }
            data.taskInfoList = JsonMapper.ToJson(taskInfoList);
            //购买车辆信息
            carBuyNumList.Clear();
            string carBuyFormat = "{0};{1}";
            for (int i = 0; i < Global.gPlayerData.buyCarsNum.Length; i++)
            {
                if (Global.gPlayerData.buyCarsNum[i] > 0)
                {

                    JsonData carbuyNum = new JsonData();
                    int carID = i + 1;
                    int buyNum = Global.gPlayerData.buyCarsNum[i];

                    string carBuyValue = string.Format(carBuyFormat, carID, buyNum);
                    carbuyNum["carID"] = carBuyValue;
                    carBuyNumList.Add(carbuyNum);
                }
            }
            data.carBuyNumList = JsonMapper.ToJson(carBuyNumList);

            data.carAddBuffLevel = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Add);

            data.carReducePriceLevel = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Discount);

            data.twoSpeedTime = (int)Global.gPlayerData.SpeedUpTime;
            data.fiveEarningTime = (int)Global.gPlayerData.Money5Time;

            data.carModelUseId = Global.gPlayerData.CarModelUseId;
            m_CarModelDataList.Clear();
            Dictionary<int, CarModelInfo> carModelDataDic = Global.gPlayerData.CarModelDataDic;
            foreach (KeyValuePair<int, CarModelInfo> pair in carModelDataDic)
            {
                JsonData carModelData = new JsonData();
                carModelData["carModelData"] = pair.Value.ID + ";" + pair.Value.Level + ";" + pair.Value.VideoNum;
                m_CarModelDataList.Add(carModelData);
            }
            data.carModelDataList = JsonMapper.ToJson(m_CarModelDataList);

            SendHttpToServer(data, type,SuccessCallback, ErrorCallBack);
        }
        else
        {
            // No difference was found, so no request is made and only ErrorCallBack is told why.
            if (ErrorCallBack != null)
                ErrorCallBack("没有数据变化");
        }
    }

    /// <summary>
    /// 获取抽奖次数
    /// </summary>
    public void SendServerSpinFreeNum()
    {
        // Spin count is part of the standard payload.
        m_AloneDataDic.Clear();
        SendServerAlone(null);
    }

    /// <summary>
    /// 赛车竞速每日的次数
    /// </summary>
    public void SendServerDistanceRaceNum()
    {
        // Daily endless-race count is part of the standard payload.
        SendServerAlone(null);
    }

    /// <summary>
    /// 赛车竞速最高记录
    /// </summary>
    public void SendServerDistanceMax()
    {
        // Best endless distance is part of the standard payload.
        SendServerAlone(null);
    }

    /// <summary>
    /// 解锁地图等级
    /// </summary>
    public void SendServerMapLevel()
    {
        // Map level and match map level are part of the standard payload.
        SendServerAlone(null);
    }

    /// <summary>
    /// 任务信息列表
    /// </summary>
    public void SendServerTaskInfoList()
    {
        // The standard payload rebuilds the full task list from TaskInfoDic.
        SendServerAlone(null);
    }

    /// <summary>
    /// 车辆购买信息列表
    /// </summary>
    public void SendServerCarBuyNumList()
    {
        // The standard payload rebuilds the purchase list from buyCarsNum.
        SendServerAlone(null);
    }

    /// <summary>
    /// 车辆购买buff等级
    /// </summary>
    public void SendServerCarAddBuffLevel(int carAddBuffLevel)
    {
        // Buff level is read from ItemMgr inside the standard payload.
        SendServerAlone(null);
    }

    /// <summary>
    /// 车辆购买降价点等级
    /// </summary>
    public void SendServerCarReducePriceLevel(int carReducePriceLevel)
    {
        // Discount level is read from ItemMgr inside the standard payload.
        SendServerAlone(null);
    }

    /// <summary>
    /// 双倍时间
    /// </summary>
    public void SendServerTwoSpeedTime()
    {
        // Speed-up time is missing from the standard payload, so it must be passed here. It is
        // sent as a string holding the integer seconds.
        m_AloneDataDic.Clear();
        m_AloneDataDic["twoSpeedTime"] = ((int)Global.gPlayerData.SpeedUpTime).ToString();
        SendServerAlone(m_AloneDataDic);
    }


    /// <summary>
    /// 五倍收益时间
    /// </summary>
    public void SendServerFiveEarningTime()
    {
        m_AloneDataDic.Clear();
        // Five-times earning time is also absent from the standard payload and is sent as an
        // integer string.
        m_AloneDataDic["fiveEarningTime"] = ((int)Global.gPlayerData.Money5Time).ToString();
        SendServerAlone(m_AloneDataDic);
    }
    #endregion

    #endregion

    
    //发送http请求,(总的用户数据http请求)
    private void SendHttpToServer(PlayerServerData data, string type = "UP", System.Action<string> SuccessCallback = null, System.Action<string> ErrorCallBack = null)
    {
        // Throttle in whole seconds, using integer division of ticks. With the last send at T, a
        // call at T+45s gives 45 and is refused. It takes T+61s to pass, because exactly 60 is not
        // greater than the limit.
        long curTicks = System.DateTime.Now.Ticks;
        long curIntervalTime = (curTicks - m_CurSendTime) / TimeSpan.TicksPerSecond;
        Debugger.Log("curIntervalTime=" + curIntervalTime);
        // A negative interval means the clock moved backwards. It is let through so a clock change
        // cannot block sending.
        if (curIntervalTime < 0 || curIntervalTime > m_SendIntervalTime)
        {
            // The timestamp is updated before the post is attempted. A post that later fails, or
            // throws while signing, still blocks the next minute.
            m_CurSendTime = System.DateTime.Now.Ticks;
            // Header dictionary built once and shared by both senders.
            if (headers == null)
            {
                headers = new Dictionary<string, string>();
                headers["Content-Type"] = "application/json";
            }
            data.opType = type;
            // The device identifier is the player key, so the same player on another device is
            // sent under a different ID.
            data.playerID = SystemInfo.deviceUniqueIdentifier;
            data.gameID = "YOUR_GAME_ID";
            data.sync = "true";
            try
            {
                // Order matters here. The payload is serialized without timestamp and signature,
                // that text goes to Encryption, and the two results (timestamp at index 0,
                // signature at index 1) are then added and the payload serialized again. The
                // signed text therefore never contains those two fields.
                string originStr = JsonMapper.ToJson(data);
                System.Collections.ArrayList encryptionResults = Encryption.getEncryptionResults(originStr);
                data.timestamp = encryptionResults[0].ToString();
                data.signature = encryptionResults[1].ToString();
                string sendJson = JsonMapper.ToJson(data);
                Debugger.Log("SendHttpToServer-->SendJson:" + sendJson + "-->url=" + m_cfgUrl);
                // The body is encoded with Encoding.Default. Caller callbacks, when given, replace
                // the default reply handlers entirely.
                HttpTool.GetInstance().Post(m_cfgUrl, 
                        Encoding.Default.GetBytes(sendJson),
                        SuccessCallback != null ? SuccessCallback : OnHttpBack,
                        ErrorCallBack != null ? ErrorCallBack : OnHttpFail,
                        headers);
            }
            catch (Exception e)
            {

                Debugger.LogError("上传数据有问题  error={0}", e);
            }
        }
        else
        {
            // A throttled call makes no request and reports the refusal only through
            // ErrorCallBack.
            if (ErrorCallBack != null)
                ErrorCallBack("上传失败，小于间隔时间");
        }
    }

    private Dictionary<string, string> headers;

    // JSON arrays: LitJson 0.19 writes a List<JsonData> without the commas between its items
    private JsonData carInfoList = JsonMapper.ToObject("[]");
    /// <summary>
    /// These buffers are reused by every payload builder. Each build clears and refills them, then
    /// serializes at once, so their contents only hold the latest build.
    /// </summary>
    private JsonData taskInfoList = JsonMapper.ToObject("[]");
    private JsonData carBuyNumList = JsonMapper.ToObject("[]");

    private JsonData m_CarModelDataList = JsonMapper.ToObject("[]");

    /// <summary>
    /// Extra fields for SendServerAlone. It is cleared and refilled by the single-field senders
    /// before each use.
    /// </summary>
    private Dictionary<string, string> m_AloneDataDic = new Dictionary<string, string>();


    /// <summary>
    /// Posts the standard payload plus any extra fields. It does nothing before login data exists.
    /// A throttled call is dropped silently, with no callback, unlike SendHttpToServer.
    /// </summary>
    private void SendServerAlone(Dictionary<string,string> dic,string type = "UP", System.Action<string> SuccessCallback = null, System.Action<string> ErrorCallBack = null)
    {
        if (GetInstance().LoginData == null)
        {
            return;
        }
        long curTicks = System.DateTime.Now.Ticks;
        long curIntervalTime = (curTicks - m_CurSendTime) / TimeSpan.TicksPerSecond;//以秒为单位
        Debugger.Log("curIntervalTime=" + curIntervalTime);
        if (curIntervalTime < 0 || curIntervalTime > m_SendIntervalTime)
        {
            m_CurSendTime = System.DateTime.Now.Ticks;
            // Built directly as a JsonData object rather than a PlayerServerData. It omits the car
            // slot list, speed-up time and five-times earning time unless dic supplies them.
            LitJson.JsonData data = new JsonData();
            if (headers == null)
            {
                headers = new Dictionary<string, string>();
                headers["Content-Type"] = "application/json";
            }
            data["opType"] = type;
            data["playerID"] = SystemInfo.deviceUniqueIdentifier;
            data["gameID"] = "YOUR_GAME_ID";
            data["money"] = Global.gPlayerData.nOwnMoney.ToString("0");
            data["diamond"] = Global.gPlayerData.iOwnDiamond;
            data["adCoin"] = Global.gPlayerData.iAdCoin;
            data["playerLevel"] = Global.gPlayerData.iPlayerLv;
            data["parkingPlace"] = Game.TableMgr.GetInstance().GetUserLevelDataDesc(Global.gPlayerData.iPlayerLv).max_plane;
            data["sync"] = "true";
            data["distanceMax"] = Global.gPlayerData.iMaxEndlessDistance;
            data["distanceRaceNum"] = Global.gPlayerData.iCurEndlessNum;
            data["spinFreeNum"] = Global.gPlayerData.SpinRewardNum;
            data["mapLevel"] = Global.gPlayerData.IMapLevel;
            data["matchMapLevel"] = Global.gPlayerData.IMatchMapLevel;
            data["maxLockedCarId"] = Global.gPlayerData.iMaxLockedCarId;
                
            carBuyNumList.Clear();
            string carBuyFormat = "{0};{1}";
            for (int i = 0; i < Global.gPlayerData.buyCarsNum.Length; i++)
            {
                if (Global.gPlayerData.buyCarsNum[i] > 0)
                {

                    JsonData carbuyNum = new JsonData();
                    int carID = i + 1;
                    int buyNum = Global.gPlayerData.buyCarsNum[i];

                    string carBuyValue = string.Format(carBuyFormat, carID, buyNum);
                    carbuyNum["carID"] = carBuyValue;
                    carBuyNumList.Add(carbuyNum);
                }
            }
            data["carBuyNumList"] = JsonMapper.ToJson(carBuyNumList);

            data["carAddBuffLevel"] = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Add);

            data["carReducePriceLevel"] = ItemMgr.GetInstance().GetBuyItemLevelByType((int)ShopItemEffectType.Discount);

            Dictionary<int, TaskProgressInfo> taskInfoDic = Global.gPlayerData.TaskInfoDic;
            taskInfoList.Clear();
            string taskFormat = "{0};{1};{2};{3}";
            int isGet = 0;
            int isComplate = 0;
            foreach (KeyValuePair<int, TaskProgressInfo> pair in taskInfoDic)
            {
                if (pair.Value.IsGet || pair.Value.JudgeShowRedPoint() || pair.Value.currentNum > 0)
                {
                    JsonData sendtaskInfo = new JsonData();
                    isGet = 0;
                    isComplate = 0;
                    if (pair.Value.IsGet)
                    {
                        isGet = 1;
                    }
                    if (pair.Value.JudgeShowRedPoint())
                    {
                        isComplate = 1;
                    }
                    int curNum = pair.Value.currentNum;
                    string taskValue = string.Format(taskFormat, pair.Key, isGet, isComplate, curNum);
                    sendtaskInfo["taskID"] = taskValue;
                    taskInfoList.Add(sendtaskInfo);
                }
            }
            data["taskInfoList"] = JsonMapper.ToJson(taskInfoList);

            data["carModelUseId"] = Global.gPlayerData.CarModelUseId;
            m_CarModelDataList.Clear();
            Dictionary<int, CarModelInfo> carModelDataDic = Global.gPlayerData.CarModelDataDic;
            foreach (KeyValuePair<int, CarModelInfo> pair in carModelDataDic)
            {
                JsonData carModelData = new JsonData();
                carModelData["carModelData"] = pair.Value.ID + ";" + pair.Value.Level + ";" + pair.Value.VideoNum;
                m_CarModelDataList.Add(carModelData);
            }
            data["carModelDataList"] = JsonMapper.ToJson(m_CarModelDataList);

            // Extra fields are applied last, so a key already in the payload is replaced. Every
            // extra value goes out as a JSON string.
            if (dic != null)
            {
                foreach (var pair in dic)
                {
                    data[pair.Key] = pair.Value;
                }
            }

            try
            {
                // Same signing order as SendHttpToServer: serialize, sign, add timestamp and
                // signature, serialize again.
                string originStr = data.ToJson();
                System.Collections.ArrayList encryptionResults = Encryption.getEncryptionResults(originStr);
                data["timestamp"] = encryptionResults[0].ToString();
                data["signature"] = encryptionResults[1].ToString();
                string sendJson = data.ToJson();
                Debugger.Log("SendServerAlone-->" + sendJson + "-->url=" + m_cfgUrl);
                HttpTool.GetInstance().Post(m_cfgUrl, 
                        Encoding.Default.GetBytes(sendJson),
                        SuccessCallback != null ? SuccessCallback : OnHttpBack,
                        ErrorCallBack != null ? ErrorCallBack : OnHttpFail,
                        headers);
                // Local data is saved right after the request is handed off, without waiting for
                // the reply.
                Global.gPlayerData.SaveData();
            }
            catch (Exception e)
            {

                Debugger.Log("上传数据有问题 error={0}", e);
            }
        }
    }

    /// <summary>
    /// Default failure handler. It only logs the error.
    /// </summary>
    private void OnHttpFail(string obj)
    {
        Debugger.Log("ServerMgr --> OnHttpFail:" + obj);
    }

    /// <summary>
    /// Default reply handler. It acts only when result carries STATE and STATE is "fail". In that
    /// case each field present in result.roledata is parsed from its string form and copied into
    /// the global player data, raising refresh events for the values the UI shows.
    /// </summary>
    private void OnHttpBack(string www)
    {
        Debugger.Log("ServerMgr --> OnHttpBack:" + www);
        LitJson.JsonData initJson = JsonMapper.ToObject(www);
        if (((IDictionary)initJson["result"]).Contains("STATE"))
        {
            string state = initJson["result"]["STATE"].ToString();
            if (state == "fail")
            {
                //角色等级
                if (((IDictionary)initJson["result"]["roledata"]).Contains("playerLevel"))
                {
                    int playerLevel = Util.Str2Int(initJson["result"]["roledata"]["playerLevel"].ToString());
                    if (playerLevel != Global.gPlayerData.iPlayerLv)
                    {
                        Global.gPlayerData.iPlayerLv = playerLevel;
                        // A restored level above 1 also marks the guide complete so the tutorial
                        // does not restart.
                        if (playerLevel > 1)
                        {
                            Global.gPlayerData.iGuideId = GuideEnum.Complete;
                            GuideMgr.Inst.InitGuide(Global.gPlayerData.iGuideId);
                        }
                        EventManager.Trigger("RefreshPlayerLevelUp");
                    }
                }

                //地图等级
                if (((IDictionary)initJson["result"]["roledata"]).Contains("mapLevel"))
                {
                    int mapLevel= Util.Str2Int(initJson["result"]["roledata"]["mapLevel"].ToString());
                    if (Global.gPlayerData.IMapLevel != mapLevel)
                    {
                        Global.gPlayerData.IMapLevel = mapLevel;
                    }
                    // Runs whenever the reported map level is above 1, even if it equals the local
                    // value.
                    if (mapLevel > 1)
                    {
                        Global.gPlayerData.iGuideId = GuideEnum.Complete;
                        GuideMgr.Inst.InitGuide(Global.gPlayerData.iGuideId);
                    }
                }

                if (((IDictionary)initJson["result"]["roledata"]).Contains("matchMapLevel"))
                {
                    int matchMapLevel = Util.Str2Int(initJson["result"]["roledata"]["matchMapLevel"].ToString());
                    if (Global.gPlayerData.IMatchMapLevel != matchMapLevel)
                    {
                        Global.gPlayerData.IMatchMapLevel = matchMapLevel;
                    }
                }

                if (((IDictionary)initJson["result"]["roledata"]).Contains("diamond"))
                {
                    int diamond = Util.Str2Int(initJson["result"]["roledata"]["diamond"].ToString());
                    if (Global.gPlayerData.iOwnDiamond != diamond)
                    {
                        Global.gPlayerData.iOwnDiamond = diamond;
                        EventManager.Trigger("RefreshDiamondText");
                    }
                }

                if (((IDictionary)initJson["result"]["roledata"]).Contains("adCoin"))
                {
                    int adCoin = Util.Str2Int(initJson["result"]["roledata"]["adCoin"].ToString());
                    if (Global.gPlayerData.iAdCoin != adCoin)
                    {
                        Global.gPlayerData.iAdCoin = adCoin;
                        EventManager.Trigger("RefreshAdCoinText");
                    }
                }


                if (((IDictionary)initJson["result"]["roledata"]).Contains("distanceMax"))
                {
                    float distanceMax = Util.Str2Float(initJson["result"]["roledata"]["distanceMax"].ToString());
                    if (Global.gPlayerData.iMaxEndlessDistance != distanceMax)
                    {
                        Global.gPlayerData.iMaxEndlessDistance = distanceMax;
                        EventManager.Trigger("RefreshEndlessMaxDistance");
                    }
                }

                if (((IDictionary)initJson["result"]["roledata"]).Contains("carAddBuffLevel"))
                {
                    int carAddBuffLevel = Util.Str2Int(initJson["result"]["roledata"]["carAddBuffLevel"].ToString());
                    // Compares the highest bought buff item with the item for the server's level.
                    // Only when they differ are the server level's items marked bought and the
                    // shop list refreshed.
                    int curAddBuffItemId = ShopMgr.GetInstance().GetBuyMaxLevelItemByType(ShopItemEffectType.Add);
                    int maxAddBuffItemId = ShopMgr.GetInstance().GetItemIDByLevelAndType(carAddBuffLevel, ShopItemEffectType.Add);

                    if (maxAddBuffItemId != curAddBuffItemId)
                    {
                        List<int> addIDList = ShopMgr.GetInstance().GetItemIDListByLevelAndType(carAddBuffLevel, ShopItemEffectType.Add);
                        for (int i = 0; i < addIDList.Count; i++)
                        {
                            Global.gPlayerData.buyItemDic[addIDList[i]] = 1;
                        }
                        // The item for the server level itself is also marked, on top of the list
                        // returned for that level.
                        Global.gPlayerData.buyItemDic[maxAddBuffItemId] = 1;
                        EventManager.Trigger("RefreshShopOtherList");
                    }
                }

                if (((IDictionary)initJson["result"]["roledata"]).Contains("carReducePriceLevel"))
                {
                    int carReducePriceLevel = Util.Str2Int(initJson["result"]["roledata"]["carReducePriceLevel"].ToString());
                    int curDiscountItemId = ShopMgr.GetInstance().GetBuyMaxLevelItemByType(ShopItemEffectType.Discount);
                    // Same comparison for discount items, without the extra mark of the level's
                    // own item.
                    int maxDiscountItemId = ShopMgr.GetInstance().GetItemIDByLevelAndType(carReducePriceLevel, ShopItemEffectType.Discount);
                    if (maxDiscountItemId != curDiscountItemId)
                    {
                        List<int> discountIDList = ShopMgr.GetInstance().GetItemIDListByLevelAndType(carReducePriceLevel, ShopItemEffectType.Discount);
                        for (int i = 0; i < discountIDList.Count; i++)
                        {
                            Global.gPlayerData.buyItemDic[discountIDList[i]] = 1;
                        }
                        EventManager.Trigger("RefreshShopOtherList");
                    }
                }

                if (((IDictionary)initJson["result"]["roledata"]).Contains("maxLockedCarId"))
                {
                    int maxLockedCarId = Util.Str2Int(initJson["result"]["roledata"]["maxLockedCarId"].ToString());
                    if (Global.gPlayerData.iMaxLockedCarId != maxLockedCarId)
                    {
                        Global.gPlayerData.iMaxLockedCarId = maxLockedCarId;
                    }
                }

                if (((IDictionary)initJson["result"]["roledata"]).Contains("carModelUseId"))
                {
                    // Assigned without a change check.
                    Global.gPlayerData.CarModelUseId = Util.Str2Int(initJson["result"]["roledata"]["carModelUseId"].ToString());
                }

              

                //机甲数据
                if (((IDictionary)initJson["result"]["roledata"]).Contains("carModelDataList"))
                {

                    // The list arrives as JSON text inside the reply, so it is parsed a second
                    // time. Entries are "ID;Level;VideoNum", and only unknown IDs are added.
                    string carModelDataList = initJson["result"]["roledata"]["carModelDataList"].ToString();
                    JsonData carmodelData = JsonMapper.ToObject(carModelDataList);
                    if (carmodelData != null)
                    {
                        for (int i = 0; i < carmodelData.Count; i++)
                        {
                            JsonData tempData = carmodelData[i][0];
                            int[] items = Util.Str2IntArray(tempData.ToString(), ';');

                            CarModelInfo info = new CarModelInfo(items[0], items[1], items[2]);

                            if (!Global.gPlayerData.CarModelDataDic.ContainsKey(info.ID))
                            {
                                Global.gPlayerData.CarModelDataDic.Add(info.ID, info);
                            }



                        }
                    }
                }
            }
        }
    }
}
