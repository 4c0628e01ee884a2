/// <summary>
/// 网格对齐方式
/// </summary>
public enum E_MapGridAligne
{
    Left = 0,
    Right = 1,
}
