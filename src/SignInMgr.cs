/// <summary>
/// A lazily created singleton holding one flag for today's sign-in. The flag starts false in a new
/// instance and is not saved here.
/// </summary>
public class SignInMgr
{
    // 今天是否已签到
    public bool IsSignIn = false;

    #region 单例
    private static SignInMgr g_Instance;
    public static SignInMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new SignInMgr();
        }
        return g_Instance;
    }
    #endregion
}
