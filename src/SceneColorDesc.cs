// 场景颜色表，0-255
public struct SceneColorDesc
{
    public int ID;
    /// <summary>
    /// Sky channels, 0-255, divided by 255 in MapInfo.
    /// </summary>
    public int R;
    public int G;
    public int B;
    /// <summary>
    /// Ground colour channels, also 0-255.
    /// </summary>
    public int groundR;
    public int groundG;
    public int groundB;
}
