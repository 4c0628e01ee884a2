/// <summary>
/// 起始网格: 第一块路面之前的空网格 位于原点 没有长宽和路面
/// </summary>
public class OriginMapGrid : MapGrid
{
    public OriginMapGrid(E_MapGridDir dir)
        : base(0, 0, -1, 0, -1, 0, dir, 0, 0, 0, E_MapGridAligne.Left, 0)
    {
    }
}
