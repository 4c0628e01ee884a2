/*
 * Records gameplay through ThirdPartDouYinShare and shares the last recording to Douyin.
 * StartRecordVideo registers FinishCallBack and FailCallBack, which store whether recording
 * succeeded and the file path. ShareVideoToDouYin refuses to run until a success has been stored.
 */
using UnityEngine;

public class DouYinShareMgr
{
    #region 单例
    private static DouYinShareMgr g_Instance;
    public static DouYinShareMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new DouYinShareMgr();
        }
        return g_Instance;
    }
    #endregion
    public string Key = "YOUR_SHARE_KEY";
    private string m_LastPath = null;
    private bool m_IsRecordSucceed=false;
    /// <summary>
    /// 开始录制，返回值，是否开始成功
    /// </summary>
    public bool StartRecordVideo()
    {
        bool res;
        // Returns true as soon as recording is requested; the outcome arrives later through the
        // callbacks.
        if (ThirdPartDouYinShare.GetInstance().IsCanRecord())
        {
            res = true;
            ThirdPartDouYinShare.GetInstance().Record(ThirdPartDouYinShare.RecordType.Start, FinishCallBack, FailCallBack);
        }
        else
        {
            res = false;
            Debugger.Log("无法录屏，当前设备不支持");
        }
        return res;
    }

    public void EndRecordVideo()
    {
        // Passes no callbacks, so m_IsRecordSucceed and m_LastPath change only through the
        // handlers given in StartRecordVideo.
        ThirdPartDouYinShare.GetInstance().Record(ThirdPartDouYinShare.RecordType.Finish, null, null);
    }


    public void ShareVideoToDouYin()
    {
        if (!m_IsRecordSucceed)//没有成功录制
        {
            Debugger.Log("录制失败，无法分享！");
            return;
        }
        string hashtag_name = "全民漂移游戏站";
        string video_topic = string.Empty;
        string app_id = "YOUR_APP_ID";
        string game_id = "YOUR_GAME_ID";
        string deviceId = SystemInfo.deviceUniqueIdentifier;  // 游戏自定义设备 ID
        // The return query carries the game ID and this device's identifier. It is URL-escaped as
        // a whole and then appended as the start_page value of the launch URL.
        string queryString = "pages/share/returns/index?from=client_game&game_id={0}&game_device_id={1}&ttgame_showcase_mgr_obj_id=3001&entrance_id=2";
        string returnQueryString = string.Format(queryString, game_id, deviceId);
        returnQueryString = WWW.EscapeURL(returnQueryString); //query 参数需要确保 Encode
        string hit_share = "sslocal://microapp?app_id={0}&launch_from=feed_ad&start_page="; 
        string share_launch_url = string.Format(hit_share, app_id);
        share_launch_url += returnQueryString;
        ThirdPartDouYinShare.GetInstance().ShareVideoToDouYin(m_LastPath, ShareSucceedCallback, ShareFailCallBack,
            hashtag_name, video_topic, app_id, share_launch_url);
    }

    private void ShareFailCallBack(int code,string msg)
    {
        Debugger.Log("ShareFailCallBack code={0},msg={1}", code,msg);
    }
    private void ShareSucceedCallback(bool isSucceed)
    {
        Debugger.Log("ShareSucceedCallback isSucceed={0}", isSucceed);
    }
    private void FailCallBack(int code,string msg)
    {
        // A failure clears the flag, which blocks sharing even if an earlier recording succeeded.
        m_IsRecordSucceed = false;
        Debugger.Log("FailCallBack code={0},msg={1}", code,msg);
    }
    private void FinishCallBack(string path)
    {
        Debugger.Log("FinishCallBack path={0}", path);
        m_IsRecordSucceed = true;
        m_LastPath = path;
    }
}
