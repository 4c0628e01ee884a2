// 排行榜类型
public enum RankType
{
    /// <summary>
    /// Ranking by map level.
    /// </summary>
    MapLevel = 0,
    /// <summary>
    /// Ranking by endless runs.
    /// </summary>
    EndLess = 1,
}
