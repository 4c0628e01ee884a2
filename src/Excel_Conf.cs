/*
 * Reads integer and float settings by key from the Config table, which is loaded into a dictionary
 * on the first lookup and kept for later lookups.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 配置表 Config.txt：key 与 value，首次读取时加载
/// </summary>
public class Excel_Conf
{
    public const string sceneobj_CoinParam = "sceneobj_CoinParam";

    private static Dictionary<string, string> m_ConfigDic;

    public static int GetConfigIntValue(string key)
    {
        return int.Parse(GetConfigValue(key), CultureInfo.InvariantCulture);
    }

    public static float GetConfigFloatValue(string key)
    {
        return float.Parse(GetConfigValue(key), CultureInfo.InvariantCulture);
    }

    private static string GetConfigValue(string key)
    {
        if (m_ConfigDic == null)
        {
            m_ConfigDic = new Dictionary<string, string>();
            foreach (string line in Game.TableMgr.LoadTable("Config"))
            {
                string[] cols = line.Split('\t');
                // Each line is split on tabs into key and value, and a later duplicate key
                // overwrites the earlier one.
                m_ConfigDic[cols[0]] = cols[1];
            }
        }
        string value;
        if (!m_ConfigDic.TryGetValue(key, out value))
        {
            Debugger.LogError("Config key not found: {0}", key);
            // A missing key is logged and treated as "0", so both getters return 0 instead of
            // throwing.
            return "0";
        }
        return value;
    }
}
