// 车辆宝箱类型
public enum CarBoxType
{
    Normal = 0,
}
