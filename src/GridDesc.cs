// 网格表
public struct GridDesc
{
    public int ID;
    /// <summary>
    /// A resId above 0 becomes MapGrid's name; 0 or less gives "undefined".
    /// </summary>
    public int resId;
    public int dir;                 // 0-Forward 1-Right
    public float width;
    public float length;
    public float height;
    public int align;               // 0-Left 1-Right
    public float liftHeight;
}
