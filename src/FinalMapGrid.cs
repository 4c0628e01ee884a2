/// <summary>
/// 终点网格: 接在最后一块网格之后 宽度随最后一块网格 不小于最小宽度
/// </summary>
public class FinalMapGrid : MapGrid
{
    /// <summary>
    /// Copies the last grid's group and layout, with the next index and inner index and resId 0,
    /// which gives the name undefined.
    /// </summary>
    public FinalMapGrid(MapGrid last, float minWidth, float length)
        : base(last.index + 1, last.gridId, last.groupIndex, last.groupId, last.groupInnerIndex + 1, 0, last.dir,
            System.Math.Max(last.width, minWidth), length, last.height, last.aligne, last.liftHeight)
    {
    }
}
