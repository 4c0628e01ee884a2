/*
 * Connects the game to its backend over HTTP. A MonoBehaviour registered once through
 * RegNotification picks a base URL and sends a login when it starts, and static helpers post the
 * other player requests. Each request is built the same way: its fields are serialized to JSON,
 * that text is passed to Encryption.getEncryptionResults, the returned timestamp and signature are
 * added, and the body is serialized again and posted with a JSON content-type header. The login
 * reply is read key by key into TokenDesc and PlayerServerData and handed to ServerMgr and other
 * managers. The static senders share cfg_TokenUrl, which is assigned only by SelectUrl during
 * Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using Tools;
using UnityEngine;

/// <summary>
/// Only one instance is meant to be registered through RegNotification, which keeps it in g_Notice.
/// Its Start drives URL selection and the login request, while most senders are static and need no
/// instance reference.
/// </summary>
public class ThirdPartNotifacation : MonoBehaviour
    {
        private bool isRecivingNotification;
        /// <summary>
        /// Holds the registered instance; once this is non-null, RegNotification refuses to
        /// register another one.
        /// </summary>
        private static ThirdPartNotifacation g_Notice;
        /// <summary>
        /// Production base URL, chosen by SelectUrl when LoadingMgr.Inst.isDebug is false; endpoint
        /// names such as option and enter are appended to it.
        /// </summary>
        private const string m_cfg_CNTokenUrl = "https://appgame.example/miniGameFB/";
        /// <summary>
        /// Test base URL, chosen by SelectUrl when LoadingMgr.Inst.isDebug is true.
        /// </summary>
        private const string m_cfg_TestCNTokenUrl = "http://test-game.example:8080/miniGameFB/";
        /// <summary>
        /// Full endpoint used only by SendClearServerData, taken as is whatever SelectUrl picked.
        /// </summary>
        private const string clearUrl = "http://test-game.example:8080/miniGameFB/clear.do";
        /// <summary>
        /// Sent as gameID in every request body built here.
        /// </summary>
        private const string GameID = "YOUR_GAME_ID";
        /// <summary>
        /// Base URL shared by all senders. It is assigned only in SelectUrl, so requests depend on
        /// a registered instance having run Start first.
        /// </summary>
        private static string cfg_TokenUrl;
        private bool tokenSent = true;
        /// <summary>
        /// Appended to cfg_TokenUrl for every request that carries an opType field: token, login,
        /// chip, offline time, rank, sign and rename.
        /// </summary>
        private static string option = "option.do";
        /// <summary>
        /// Appended to cfg_TokenUrl by SendEndLessTime only.
        /// </summary>
        private static string enter = "enter.do";

        /// <summary>
        /// Takes a raw token string, normalizes it and posts a TOKEN request to the option
        /// endpoint; replies reach only the logging callbacks.
        /// </summary>
        public void IosDeviceTokenCallBack(String state)
        {
            // Strips angle brackets and spaces and lowercases the rest, e.g. "<AB12 CD34>" becomes
            // "ab12cd34".
            string ios_token = state.Replace(@"<", string.Empty).Replace(@">", string.Empty).Replace(@" ", string.Empty).ToLower();
            JsonData JsonDataClass = new JsonData();
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["Content-Type"] = "application/json";

            JsonDataClass["opType"] = "TOKEN";
            // The player is identified here by TalkingDataGA's device id, while the other requests
            // use SystemInfo.deviceUniqueIdentifier.
            JsonDataClass["playerID"] = TalkingDataGA.GetDeviceId();
            JsonDataClass["gameID"] = GameID;
            // sync goes out as the string "false" here, not as a JSON boolean.
            JsonDataClass["sync"] = "false";
            JsonDataClass["token"] = ios_token;

            try
            {
                // The order matters: the JSON is signed before timestamp and signature exist. The
                // helper returns them at index 0 and 1, and only then are they added and the body
                // serialized again; adding them earlier would put them inside the signed text.
                string send_json = JsonMapper.ToJson(JsonDataClass);
                ArrayList encryptionResults = Encryption.getEncryptionResults(send_json);
                JsonDataClass["timestamp"] = encryptionResults[0].ToString();
                JsonDataClass["signature"] = encryptionResults[1].ToString();
                string Json_str = JsonMapper.ToJson(JsonDataClass);
                Debugger.Log("IosDeviceTokenCallBack={0},json={1}", state, Json_str);
                HttpTool.GetInstance().Post(cfg_TokenUrl + option, Encoding.Default.GetBytes(Json_str), OnHttpBack, OnHttpFail, header);
            }
            catch (Exception e)
            {
                // Exceptions from signing, serialization or posting are logged here and not
                // rethrown.
                Debugger.LogError("获取iostoken回调有问题 error={0}", e);
            }
        }

        /// <summary>
        /// Unity calls this once when the component starts. The URL must be chosen before the login
        /// is sent, because the login is posted to cfg_TokenUrl.
        /// </summary>
        void Start()
        {
            SelectUrl();
            SendAndroidLogin();
        }

        /// <summary>
        /// cfg_TokenUrl is static, so the choice made by one instance applies to every sender.
        /// </summary>
        void SelectUrl()
        {
            if (LoadingMgr.Inst.isDebug)
            {
                cfg_TokenUrl = m_cfg_TestCNTokenUrl;
            }
            else
            {
                cfg_TokenUrl = m_cfg_CNTokenUrl;
            }
        }
        
        /// <summary>
        /// Builds the LOGIN request from device and application facts, signs it like every other
        /// request, and leaves the reply to OnHttpLoginBack, which fills the server state.
        /// </summary>
        void SendAndroidLogin()
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["Content-Type"] = "application/json";
            // device is the model plus the screen size, e.g. a 1080 by 1920 screen gives
            // "<model>/1080*1920". token is empty and sync is the string "true".
            SendTokenDesc loginDesc = new SendTokenDesc()
            {
                opType = "LOGIN",
                sync = "true",
                playerID = SystemInfo.deviceUniqueIdentifier,
                playerName = Application.installerName,
                gameID = GameID,
                os = "android",
                device = SystemInfo.deviceModel + "/" + Screen.width + "*" + Screen.height,
                token = string.Empty,
                version = Application.version
            };

            // This first serialization runs before the try, while timestamp and signature are
            // still unset; its text is what gets signed.
            string base_string_out = LitJson.JsonMapper.ToJson(loginDesc);
            try
            {
                ArrayList encryptionResults = Encryption.getEncryptionResults(base_string_out);
                loginDesc.timestamp = encryptionResults[0].ToString();
                loginDesc.signature = encryptionResults[1].ToString();

                string Json_str = LitJson.JsonMapper.ToJson(loginDesc);
                Debugger.Log("SendJson:" + Json_str + "----cfg_TokenUrl=" + cfg_TokenUrl);
                // Success goes to OnHttpLoginBack; failure is only logged through OnHttpLoginFail.
                HttpTool.GetInstance().Post(cfg_TokenUrl + option, Encoding.Default.GetBytes(Json_str), OnHttpLoginBack, OnHttpLoginFail, header);
            }
            catch (Exception e)
            {
                Debugger.LogError("安卓登录有问题  error={0}", e);
            }
        }

        /// <summary>
        /// Parses the login reply, which must hold a "result" object. Each optional key is checked
        /// with ContainsKey, so absent keys keep their defaults. Values go both into a new
        /// TokenDesc and straight into global managers. At the end ServerMgr receives the data and
        /// may run its judgment.
        /// </summary>
        static void OnHttpLoginBack(string www)
        {
            Debugger.Log("OnHttpLoginBack:" + www);
            JsonData js = LitJson.JsonMapper.ToObject(www);
            TokenDesc loginData =  new TokenDesc();
            loginData.result = new ResultDesc();

            // Any country value other than the exact Chinese-language one is stored as a single
            // alternative value, so g_Country takes only one of two values here. It is left
            // unchanged when the key is absent.
            if (js["result"].ContainsKey("country"))
            {
                string country = js["result"]["country"].ToString();
                if (country == "中国")
                {
                    StorageTool.g_Country = "中国";
                }
                else
                {
                    StorageTool.g_Country = "其他";
                }
            }

            if (js["result"].ContainsKey("playerName"))
            {
                string playerName = js["result"]["playerName"].ToString();
                loginData.result.playerName = playerName;
                // The name is also written into the global player data, not just into the login
                // record.
                Global.gPlayerData.sPlayerName = playerName;
            }

            if (js["result"].ContainsKey("contextID"))
            {
                string contextID = js["result"]["contextID"].ToString();
                loginData.result.contextID = contextID;
                // contextID becomes the global player ID.
                Global.gPlayerData.sPlayerID = contextID;
            }

            if (js["result"].ContainsKey("offLineTime"))
            {
                // offLineTime arrives as JSON and is converted through Util.Str2Int before it is
                // stored as an int.
                loginData.result.offLineTime = Util.Str2Int(js["result"]["offLineTime"].ToString());
            }

            if (js["result"].ContainsKey("username"))
            {
                loginData.result.username = js["result"]["username"].ToString();
            }

            //签到数据
            if (js["result"].ContainsKey("sign"))
            {
                // A sign value of 1 marks the player as signed in, and any other value clears it.
                // Listeners are then told through the RefreshSignState event.
                int sign = Util.Str2Int(js["result"]["sign"].ToString());
                SignInMgr.GetInstance().IsSignIn = sign == 1;

                EventManager.Trigger("RefreshSignState");
            }
            
            if (js["result"].ContainsKey("roledata"))
            {
                // roledata is turned back into JSON text and parsed again, giving a separate
                // JsonData tree that the lookups below read.
                string jsonRoleData = js["result"]["roledata"].ToJson();
                LitJson.JsonData roleData = LitJson.JsonMapper.ToObject(jsonRoleData);
                // Any field missing from roledata keeps PlayerServerData's default value.
                PlayerServerData serverData = new PlayerServerData();
                if (roleData.ContainsKey("distanceMax"))
                {
                    serverData.distanceMax = Util.Str2Float(roleData["distanceMax"].ToString());
                }
                if (roleData.ContainsKey("playerLevel"))
                {
                    serverData.playerLevel = Util.Str2Int(roleData["playerLevel"].ToString());
                }
                if (roleData.ContainsKey("taskInfoList"))
                {
                    // The list-like fields taskInfoList, carInfoList, carBuyNumList and
                    // carModelDataList, and also money, are stored as ToString text without
                    // conversion; other code decides how to read them.
                    serverData.taskInfoList = roleData["taskInfoList"].ToString();
                }
                if (roleData.ContainsKey("carReducePriceLevel"))
                {
                    serverData.carReducePriceLevel = Util.Str2Int(roleData["carReducePriceLevel"].ToString());
                }
                if (roleData.ContainsKey("maxLockedCarId"))
                {
                    serverData.maxLockedCarId = Util.Str2Int(roleData["maxLockedCarId"].ToString());
                }
                
                if (roleData.ContainsKey("fiveEarningTime"))
                {
                    serverData.fiveEarningTime = Util.Str2Int(roleData["fiveEarningTime"].ToString());
                }
                if (roleData.ContainsKey("carInfoList"))
                {
                    serverData.carInfoList = roleData["carInfoList"].ToString();
                }
                
                if (roleData.ContainsKey("carAddBuffLevel"))
                {
                    serverData.carAddBuffLevel = Util.Str2Int(roleData["carAddBuffLevel"].ToString());
                }

                if (roleData.ContainsKey("mapLevel"))
                {
                    serverData.mapLevel = Util.Str2Int(roleData["mapLevel"].ToString());
                }

                if (roleData.ContainsKey("matchMapLevel"))
                {
                    serverData.matchMapLevel = Util.Str2Int(roleData["matchMapLevel"].ToString());
                }

                if (roleData.ContainsKey("diamond"))
                {
                    serverData.diamond = Util.Str2Int(roleData["diamond"].ToString());
                }

                if (roleData.ContainsKey("adCoin"))
                {
                    serverData.adCoin = Util.Str2Int(roleData["adCoin"].ToString());
                }

                if (roleData.ContainsKey("join_count"))
                {
                    serverData.join_count = Util.Str2Int(roleData["join_count"].ToString());
                }

                if (roleData.ContainsKey("join_state"))
                {
                    // join_state is not stored in serverData; it goes only to UniWebViewMgr.
                    int join_state = Util.Str2Int(roleData["join_state"].ToString());
                    UniWebViewMgr.GetInstance().join_state = join_state;
                }

                if (roleData.ContainsKey("spinFreeNum"))
                {
                    serverData.spinFreeNum = Util.Str2Int(roleData["spinFreeNum"].ToString());
                }

                if (roleData.ContainsKey("event"))
                {
                    // event is stored as a number and also sets UniWebViewMgr.IsOpen, which is
                    // true only when the value equals 1.
                    int isopen = Util.Str2Int(roleData["event"].ToString());
                    serverData.eventOpen = isopen;
                    UniWebViewMgr.GetInstance().IsOpen = isopen == 1;
                }

                if (roleData.ContainsKey("distanceRaceNum"))
                {
                    serverData.distanceRaceNum = Util.Str2Int(roleData["distanceRaceNum"].ToString());
                }

                if (roleData.ContainsKey("money"))
                {
                    serverData.money = roleData["money"].ToString();
                }

                if (roleData.ContainsKey("twoSpeedTime"))
                {
                    serverData.twoSpeedTime = Util.Str2Int(roleData["twoSpeedTime"].ToString());
                }

                if (roleData.ContainsKey("carBuyNumList"))
                {
                    serverData.carBuyNumList = roleData["carBuyNumList"].ToString();
                }

                if (roleData.ContainsKey("parkingPlace"))
                {
                    serverData.parkingPlace = Util.Str2Int(roleData["parkingPlace"].ToString());
                }
                if (roleData.ContainsKey("carModelUseId"))
                {
                    serverData.carModelUseId = Util.Str2Int(roleData["carModelUseId"].ToString());
                }
                if (roleData.ContainsKey("carModelDataList"))
                {
                    serverData.carModelDataList = roleData["carModelDataList"].ToString();
                }
                
                // ServerMgr.ServerData is replaced only when roledata is present; otherwise its
                // previous value stays.
                loginData.result.roledata = serverData;
                ServerMgr.GetInstance().ServerData = serverData;
            }
            // Ads are initialized and LoginData is stored on every parsed reply, with or without
            // roledata.
            LoadingMgr.InitAds();
            ServerMgr.GetInstance().LoginData = loginData;
            // JudgeServerData runs from here at most once: only when the tables are already loaded
            // and no judgment has started. IsJudgeData is set first to block a repeat.
            if (!ServerMgr.GetInstance().IsJudgeData && ServerMgr.GetInstance().IsLoadingTables)
            {
                ServerMgr.GetInstance().IsJudgeData = true;
                ServerMgr.GetInstance().JudgeServerData();
            }
        }
        
        static void OnHttpLoginFail(string error)
        { 
            // The failure is only logged; no retry is made here.
            Debugger.Log("OnHttpLoginFail" + error);
        }

        /// <summary>
        /// 上传抽奖次数的结果
        /// </summary>
        public static void SendChipNum(int join_count, int join_state, Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
        {
            // join_count and join_state travel as JSON numbers and sync as a JSON boolean, unlike
            // login and rank, which send sync as a string. Callbacks passed by the caller replace
            // the logging defaults.
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["Content-Type"] = "application/json";
            JsonData JsonDataClass = new JsonData();
           
            JsonDataClass["opType"] = "CHIP";
            JsonDataClass["sync"] = false;
            JsonDataClass["playerID"] = SystemInfo.deviceUniqueIdentifier;
            JsonDataClass["gameID"] = GameID;
            JsonDataClass["join_count"] = join_count;      // int      剩余机会
            JsonDataClass["join_state"] = join_state;        // int      0. 未完成 1.已完成

            try
            {
                string base_string_out = JsonDataClass.ToJson();
                ArrayList encryptionResults = Encryption.getEncryptionResults(base_string_out);
                JsonDataClass["timestamp"] = encryptionResults[0].ToString();
                JsonDataClass["signature"] = encryptionResults[1].ToString();
                string Json_str = JsonDataClass.ToJson();
                Debugger.Log("SendJson:{0} url={1}", Json_str, cfg_TokenUrl + option);
                HttpTool.GetInstance().Post(cfg_TokenUrl + option, Encoding.Default.GetBytes(Json_str),  SuccessCallback?? OnHttpBack, ErrorCallBack??OnHttpFail, header);
            }
            catch (Exception e)
            {
                Debugger.LogError("发送抽奖次数数据有问题 error={0}", e);
            }
           
        }

        //向服务器发送离线时间请求
        public static void GetOffLineTime(Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
        {
            // Sends a CALLBACK request with sync as the JSON boolean true. Only the caller's
            // SuccessCallback sees the reply; without one, OnHttpBack just logs it.
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["Content-Type"] = "application/json";
            JsonData JsonDataClass = new JsonData();
            JsonDataClass["opType"] = "CALLBACK";
            JsonDataClass["sync"] = true;
            JsonDataClass["playerID"] = SystemInfo.deviceUniqueIdentifier;
            JsonDataClass["gameID"] = GameID;

            try
            {
                string base_string_out = JsonDataClass.ToJson();
                ArrayList encryptionResults = Encryption.getEncryptionResults(base_string_out);
                JsonDataClass["timestamp"] = encryptionResults[0].ToString();
                JsonDataClass["signature"] = encryptionResults[1].ToString();
                string Json_str = JsonDataClass.ToJson();

                Debugger.Log("SendJson:{0} url={1}", Json_str, cfg_TokenUrl + option);
                HttpTool.GetInstance().Post(cfg_TokenUrl + option, Encoding.Default.GetBytes(Json_str), SuccessCallback ?? OnHttpBack, ErrorCallBack ?? OnHttpFail, header);
            }
            catch (Exception e)
            {
                Debugger.LogError("请求离线时间数据有问题 error={0}", e);
            }

        } 

        public static void SendClearServerData(Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
        {
            // The body has only playerID, gameID and the signature pair, with no opType. It goes
            // to the fixed clearUrl regardless of the debug setting.
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["Content-Type"] = "application/json";
            JsonData JsonDataClass = new JsonData();
            JsonDataClass["playerID"] = SystemInfo.deviceUniqueIdentifier;
            JsonDataClass["gameID"] = GameID;

            try
            {
                string base_string_out = JsonDataClass.ToJson();
                ArrayList encryptionResults = Encryption.getEncryptionResults(base_string_out);
                JsonDataClass["timestamp"] = encryptionResults[0].ToString();
                JsonDataClass["signature"] = encryptionResults[1].ToString();
                string Json_str = JsonDataClass.ToJson();
                Debugger.Log("SendJson:" + Json_str);
                HttpTool.GetInstance().Post(clearUrl, Encoding.Default.GetBytes(Json_str), SuccessCallback ?? OnHttpBack, ErrorCallBack ?? OnHttpFail, header);
            }
            catch (Exception e)
            {
                Debugger.LogError("清库有问题 error={0}", e);
            }
           
        }

        public static void SendEndLessTime(Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
        {
            // Uses the same minimal body as the clear request, but posts it to the enter endpoint
            // under cfg_TokenUrl.
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["Content-Type"] = "application/json";
            JsonData JsonDataClass = new JsonData();
            JsonDataClass["playerID"] = SystemInfo.deviceUniqueIdentifier;
            JsonDataClass["gameID"] = GameID;

            try
            {
                string base_string_out = JsonDataClass.ToJson();
                ArrayList encryptionResults = Encryption.getEncryptionResults(base_string_out);
                JsonDataClass["timestamp"] = encryptionResults[0].ToString();
                JsonDataClass["signature"] = encryptionResults[1].ToString();
                string Json_str = JsonDataClass.ToJson();
                Debugger.Log("SendJson:" + Json_str);
                HttpTool.GetInstance().Post(cfg_TokenUrl + enter, Encoding.Default.GetBytes(Json_str), SuccessCallback ?? OnHttpBack, ErrorCallBack ?? OnHttpFail, header);
            }
            catch (Exception e)
            {
                Debugger.LogError("记录无尽模式的开始时间有问题 error={0}", e);
            }
        }

        public static void RequestRankData(RankType type, Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["Content-Type"] = "application/json";
            JsonData JsonDataClass = new JsonData();
           
            JsonDataClass["opType"] = "RANK";
            JsonDataClass["playerID"] = SystemInfo.deviceUniqueIdentifier;
            // The enum is sent as its integer value, e.g. a RankType member whose value is 2 is
            // sent as 2.
            JsonDataClass["type"] = (int)type;
            JsonDataClass["gameID"] = GameID;
            JsonDataClass["sync"] = "true";
            try
            {
                string base_string_out = JsonDataClass.ToJson();
                ArrayList encryptionResults = Encryption.getEncryptionResults(base_string_out);
                JsonDataClass["timestamp"] = encryptionResults[0].ToString();
                JsonDataClass["signature"] = encryptionResults[1].ToString();
                string Json_str = JsonDataClass.ToJson();
                Debugger.Log("SendJson:" + Json_str);
                HttpTool.GetInstance().Post(cfg_TokenUrl + option, Encoding.Default.GetBytes(Json_str), SuccessCallback ?? OnHttpBack, ErrorCallBack ?? OnHttpFail, header);
            }
            catch (Exception e)
            {
                Debugger.LogError(" 请求排行榜信息有问题 error={0}", e);
            }
        }

        /// <summary>
        /// Default success callback for the static senders; it only logs the reply text.
        /// </summary>
        static void OnHttpBack(string www)
        {
            Debugger.Log("Http Back:" + www);
        }

        /// <summary>
        /// Default failure callback for the static senders; it only logs the error text.
        /// </summary>
        static void OnHttpFail(string error)
        { 
            Debugger.Log("Http fail" + error);
        }


        public static void ReportTurnSign(bool isSign, Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["Content-Type"] = "application/json";
            // isSign maps to the string "1" or "0". The body is a struct and is signed the same
            // way as the login request.
            SendSignDesc signDesc = new SendSignDesc()
            {
                opType = "SIGN",
                playerID = SystemInfo.deviceUniqueIdentifier,
                sync = "true",
                gameID = GameID,
                sign = isSign?("1"):("0")
            };

            string base_string_out = LitJson.JsonMapper.ToJson(signDesc);
            try
            {
                ArrayList encryptionResults = Encryption.getEncryptionResults(base_string_out);
                signDesc.timestamp = encryptionResults[0].ToString();
                signDesc.signature = encryptionResults[1].ToString();

                string Json_str = LitJson.JsonMapper.ToJson(signDesc);
                Debugger.Log("SendJson:" + Json_str);
                HttpTool.GetInstance().Post(cfg_TokenUrl + option, Encoding.Default.GetBytes(Json_str), SuccessCallback?? OnHttpBack, ErrorCallBack?? OnHttpFail, header);
            }
            catch (Exception e)
            {
                Debugger.LogError("ReportTurnSign有问题 error={0}", e);
            }

        }
        public static void SendRename(string name, Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["Content-Type"] = "application/json";
            // Sends the new name as playerName, with sync set to "false". This method does not
            // update Global.gPlayerData.sPlayerName itself.
            SendRenameDesc send = new SendRenameDesc()
            {
                opType = "RENAME",
                playerID = SystemInfo.deviceUniqueIdentifier,
                sync = "false",
                gameID = GameID,
                playerName=name
            };

            string base_string_out = LitJson.JsonMapper.ToJson(send);
            try
            {
                ArrayList encryptionResults = Encryption.getEncryptionResults(base_string_out);
                send.timestamp = encryptionResults[0].ToString();
                send.signature = encryptionResults[1].ToString();
                string Json_str = LitJson.JsonMapper.ToJson(send);
                Debug.Log("SendJson:" + Json_str);
                HttpTool.GetInstance().Post(cfg_TokenUrl + option, Encoding.Default.GetBytes(Json_str), SuccessCallback ?? OnHttpBack, ErrorCallBack ?? OnHttpFail, header);
            }
            catch (Exception e)
            {
                Debugger.LogError("改名有问题  error = {0}", e);
            }
        }
        public static void ReportTurnTableLastTime(float fLastTime, decimal gains, Action<string> SuccessCallback = null, Action<string> ErrorCallBack = null)
        {
        }
        public static void RegNotification(Transform trans = null)
        {
            // Registration happens once. A second call only warns, and a call with a null trans
            // does nothing. Once the component is added through AddMissingComponent, Unity's call
            // to its Start selects the URL and sends the login.
            if(g_Notice!=null)
            {
                Debugger.LogWarning("已经注册过了");
                return;
            }
            if (trans != null)
            {
                g_Notice = trans.gameObject.AddMissingComponent<ThirdPartNotifacation>();
            }
        }

        struct SendLogOutDesc
        {
            public string opType;
            public string sync; // bool 是否同步
            public string playerID;
            public string score;
            public string delayTime;//本次再玩的时间,毫秒
            public string gameID;
            public string gains;//本次分数                    
            public string currentTime;
            public string timestamp;
            public string signature;
        }

        /// <summary>
        /// Body of the RENAME request. LitJson writes its public fields, and timestamp and
        /// signature are filled only after the first serialization.
        /// </summary>
        struct SendRenameDesc
        {
            public string opType;
            public string sync; // bool 是否同步
            public string playerID;
            public string gameID;
            public string playerName;
            public string timestamp;
            public string signature;
        }
        /// <summary>
        /// Body of the SIGN request; sign holds "1" or "0".
        /// </summary>
        struct SendSignDesc
        {
            public string opType;
            public string sync; // bool 是否同步 
            public string playerID;
            public string gameID;
            public string sign;
            public string timestamp;
            public string signature;
        }

        /// <summary>
        /// Body of the LOGIN request; SendAndroidLogin fills os with "android".
        /// </summary>
        struct SendTokenDesc
        {
            public string opType;
            public string sync;
            public string playerID;
            public string playerName;
            public string gameID;
            public string os;//android/ios
            public string device;
            public string token;
            public string timestamp;
            public string signature;
            public string version;
        }

        /// <summary>
        /// Holds the parsed login reply that is kept in ServerMgr.LoginData. OnHttpLoginBack fills
        /// only result and leaves response and desc unset.
        /// </summary>
        [System.Serializable]
        public class TokenDesc
        {
            public ResultDesc result;
            public string response;
            public string desc;
        }

        /// <summary>
        /// OnHttpLoginBack fills playerName, contextID, offLineTime, username and roledata. country
        /// and sign are applied to StorageTool and SignInMgr instead, and STATE is not set there.
        /// </summary>
        [System.Serializable]
        public class ResultDesc
        {
            public string country;
            public int sign;
            public string username;
            public string playerName;
            public string contextID;
            public PlayerServerData roledata;
            public string STATE;
            public int offLineTime;
        }

        [System.Serializable]
        public class RoleDataDesc
        {
            public string signTime;
            public string saveDBTime;
            public string token;
        }

    }
