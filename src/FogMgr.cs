/// <summary>
/// 雾效管理
/// </summary>
public class FogMgr
{
    #region 单例
    private static FogMgr g_Instance;
    public static FogMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new FogMgr();
        }
        return g_Instance;
    }
    #endregion

    /// <summary>
    /// 关闭雾效 (没有地方开启雾效 无需处理)
    /// </summary>
    public void CloseFog()
    {
    }
}
