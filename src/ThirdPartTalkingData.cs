using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Passes the game's events on to the TalkingData SDK.
/// </summary>
public class ThirdPartTalkingData : MonoBehaviour
    {
        public static void init()
        {
            TalkingDataGA.OnStart(appId, channelId);
        }

        static void setAccount()
        {
        }

        public static void onEvent(string Event, Dictionary<string, object> dic)
        {
            TalkingDataGA.OnEvent(Event, dic);
        }

        //talkingdata appID   
        private static string appId = "YOUR_TALKINGDATA_APP_ID";

        // （游戏初始化，在游戏切换时候，可以更新这个参数，修改这个字段后，以后的打点就不会是这边初始化时候的渠道）
        private static string channelId = "TalkingData";
    }
