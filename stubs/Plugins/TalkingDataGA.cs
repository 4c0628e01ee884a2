// Stand-in for the TalkingData game analytics SDK: keeps the events it is given so they can be read
// back (Events), and gives this device's id.
using System.Collections.Generic;
using UnityEngine;

public static class TalkingDataGA
{
    /// <summary>Every event given to OnEvent: its name and its values.</summary>
    public static List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

    public static void OnStart(string appId, string channelId)
    {
        Debug.Log("TalkingDataGA.OnStart(" + appId + ", " + channelId + ")");
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, object>>(actionId, parameters));
        Debug.Log("TalkingDataGA.OnEvent(" + actionId + ")");
    }

    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
