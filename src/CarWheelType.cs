// 车轮左右
public enum CarWheelType
{
    /// <summary>
    /// Wheels at a local x above 0 are Right; all others are Left.
    /// </summary>
    Left = 0,
    Right,
}
