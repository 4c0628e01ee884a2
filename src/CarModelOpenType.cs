/// <summary>
/// Open conditions of the car-model table (openCondition), numbered as CarModelMgr's loop assumes.
/// </summary>
public enum CarModelOpenType
{
    Type01 = 1,//签到天数
    Type02 = 2,//最大车辆ID
    Type03 = 3,//单机地图
    Type04 = 4,//竞技场
    Type05 = 5,//无尽距离
    Type06 = 6,//玩家等级
    Type07 = 7,//广告币
    Type08 = 8,//观看视频
}
