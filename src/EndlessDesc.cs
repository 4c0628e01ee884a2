/*
 * Holds one endless-mode map row and parses its weighted range strings into WeightData lists.
 */
using System.Collections.Generic;

public struct EndlessDesc
{
    public int ID;               // 地图ID
    public int range;
    public string groupLeft;     // 地图左边障碍物组
    public string groupRight;    // 地图右边障碍物组
    public float speed;          // 赛道推进速度
    public float addSpeed;       // 赛道加速度
    public int weather;          // 天气2-晴天,4-下雨，5-雪天
    public int sceneColor;       // 场景颜色，0-白天，1-傍晚，2-夜晚

    public List<WeightData> groupLeftList;
    public List<WeightData> groupRightList;

    public static List<WeightData> MakeGroupList(string rangeStr)
    {   //1-3,20;4-5,20;6-10,20;11-20,20;21-30,10为获取每段的跑道数量和权重规则
        List<WeightData> list = new List<WeightData>();
        // Example: "1-3,20;4,10" gives WeightData(1, 3, 20) and WeightData(4, 4, 10), since a
        // single number is used as both bounds. Empty segments, such as the one after a trailing
        // ';', are skipped. A segment without a comma makes rangeRule[1] throw, and int.Parse
        // throws on non-numeric text.
        string[] range = rangeStr.Split(';');//获取范围
        for (int i = 0; i < range.Length; i++)
        {
            if (range[i] != string.Empty)
            {
                string[] rangeRule = range[i].Split(',');//获取每段的规则
                // A segment whose range part or weight part is empty is dropped.
                if (rangeRule[0] != string.Empty && rangeRule[1] != string.Empty)
                {
                    string[] rangeNum = rangeRule[0].Split('-');//获取每段的范围
                    if (rangeNum[0] != string.Empty)
                    {
                        if (rangeNum.Length > 1 && rangeNum[1] != string.Empty)
                        {
                            list.Add(new WeightData(int.Parse(rangeNum[0]), int.Parse(rangeNum[1]), int.Parse(rangeRule[1])));
                        }
                        else
                        {
                            list.Add(new WeightData(int.Parse(rangeNum[0]), int.Parse(rangeNum[0]), int.Parse(rangeRule[1])));
                        }
                    }
                }
            }
        }

        return list;
    }
}
