/// <summary>
/// The new player guide: InitGuide is told the step it runs from (the guide's pages are not here).
/// </summary>
public class GuideMgr
{
    #region 单例
    private static GuideMgr g_Instance;
    public static GuideMgr Inst
    {
        get
        {
            if (g_Instance == null)
            {
                g_Instance = new GuideMgr();
            }
            return g_Instance;
        }
    }
    #endregion

    public void InitGuide(GuideEnum guideId)
    {
        Debugger.Log("InitGuide {0}", guideId);
    }
}
