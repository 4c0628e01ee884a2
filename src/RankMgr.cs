/// <summary>
/// Rank refresh cooldowns in seconds; LoadingMgr counts them down, 0 allows a refresh.
/// </summary>
public class RankMgr
{
    public float RefreshEndLessRankTime = 0f;
    public float RefreshMapLevelRankTime = 0f;

    #region 单例
    private static RankMgr g_Instance;
    public static RankMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new RankMgr();
        }
        return g_Instance;
    }
    #endregion
}
