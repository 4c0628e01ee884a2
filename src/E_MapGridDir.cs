/// <summary>
/// 网格朝向
/// </summary>
public enum E_MapGridDir
{
    Forward = 0,
    Right = 1,
    Auto = 2,
}
