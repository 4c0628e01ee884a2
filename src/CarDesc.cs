// 车辆表
public struct CarDesc
{
    public int ID;
    public string icon;
    public string model;
    public float speed;
    /// <summary>
    /// drift becomes CarControl's DriftControl, which scales both drift radius and turn time.
    /// </summary>
    public float drift;
    public decimal earnings;
}
