// 车辆状态
public enum CarState
{
    /// <summary>
    /// Invalid, the zero default, means not started, and CarControl.Update then does nothing.
    /// </summary>
    Invalid = 0,
    Move,
    DriftLeft,
    DriftRight,
    Fly,
    Springboard,
    Die,
    Finish,
}
