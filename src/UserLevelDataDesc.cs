// 玩家等级表
public struct UserLevelDataDesc
{
    public int level;
    public int max_plane;           // 车位数
}
