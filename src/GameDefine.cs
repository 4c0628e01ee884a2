/// <summary>
/// Layout constants shared by grid spacing, the start point, the finish grid and the scene floor.
/// </summary>
public class GameDefine
{
    // 网格之间的间隔
    public const float Edit_Grid_Gap = 0f;
    // 起点在第一块网格上的Z偏移
    public const float OriginLength = -3f;
    // 终点网格最小宽度
    public const float FinalGridMinWidth = 12f;
    // 场景底面高度
    public const float cfg_SceneY = -1f;
}
