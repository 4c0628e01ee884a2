using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's analytics events, sent on to TalkingData and AppLog.
/// </summary>
public class ThirdPartEventTool
{
    public static void Init(Transform trans)
    {
        trans.gameObject.AddMissingComponent<ThirdPartTalkingData>();
        ThirdPartTalkingData.init();
    }

    public static void UnitEvent(ThirdPartEventType type)
    {
        SendEvent(type.ToString(), new Dictionary<string, object>());
    }

    /// <summary>
    /// The number of car models the player owns.
    /// </summary>
    public static void UnitCarModelNum(int num)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["num"] = num;
        SendEvent("car_model_num", dic);
    }

    private static void SendEvent(string eventName, Dictionary<string, object> dic)
    {
        Debugger.Log("UnitEvent {0}", eventName);
        ThirdPartTalkingData.onEvent(eventName, dic);
        AppLog.OnEvent(eventName, JsonMapper.ToJson(dic));
    }
}
