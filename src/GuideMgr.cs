/// <summary>
/// The new player guide: InitGuide sets the step it runs from.
/// </summary>
public class GuideMgr
{
    private GuideEnum m_CurGuideId = GuideEnum.Guide01;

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
        m_CurGuideId = guideId;
        Debugger.Log("InitGuide {0}", guideId);
    }
}
