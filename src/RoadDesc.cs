using System.Collections.Generic;

// 关卡地图表（Road、MatchRoad）
public struct RoadDesc
{
    public int ID;
    public int weatherID;           // 天气
    public float speedmax;          // 最大速度
    public List<int> blocks;        // 组块ID
    public int sceneColor;          // 场景颜色
    public int style;               // 金币风格
    public float speedAddPercent;   // AI加速百分比
    public float speedSubPercent;   // AI减速百分比
}
