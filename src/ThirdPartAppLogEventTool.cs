using System.Collections.Generic;
using LitJson;

/// <summary>
/// AppLog's own events.
/// </summary>
public class ThirdPartAppLogEventTool
{
    public static void Init()
    {
        AppLog.Init();
    }

    /// <summary>
    /// An item gained: its type, its name, how it was gained, and how many the player now has.
    /// </summary>
    public static void SendGetItem(string itemType, string itemName, string method, int num)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["item_type"] = itemType;
        dic["item_name"] = itemName;
        dic["method"] = method;
        dic["num"] = num;
        AppLog.OnEvent("get_item", JsonMapper.ToJson(dic));
    }
}
