// 车辆Buff类型
public enum CarBuffType
{
    /// <summary>
    /// Zero is the default value of an unset CarBuffType.
    /// </summary>
    Invail = 0,
    AddSpeed,
    ChangeMoveDir,
    PingPongSpeed,
}
