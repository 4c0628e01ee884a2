/*
 * Wraps VideoShareSdk recording and sharing behind one lazily created shared instance. Record with
 * Start stores the two callbacks only when the SDK reports that recording began. Record with any
 * other type stops recording and answers the stored callbacks with the video path, or with error 2
 * when no path comes back, then clears them. Sharing skips the stored state: it reports success,
 * or error 3, straight to the callbacks passed with that call.
 */
using System;

/// <summary>
/// Screen recording and video share over the video SDK. A recording's callbacks are given when it
/// starts and answered when it finishes.
/// </summary>
public class ThirdPartDouYinShare
{
    public enum RecordType
    {
        Start,
        Finish,
    }

    #region 单例
    private static ThirdPartDouYinShare g_Instance;
    public static ThirdPartDouYinShare GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new ThirdPartDouYinShare();
        }
        return g_Instance;
    }
    #endregion

    private Action<string> m_OnRecordFinish;
    private Action<int, string> m_OnRecordFail;

    public static void Init()
    {
        // Only creates the instance; no SDK call is made here.
        GetInstance();
    }

    public bool IsCanRecord()
    {
        return VideoShareSdk.IsSupported();
    }

    public void Record(RecordType type, Action<string> onFinish, Action<int, string> onFail)
    {
        if (type == RecordType.Start)
        {
            // On a failed start onFail gets code 1, and the callbacks stored earlier stay in
            // place, so the running recording's finish still reaches them.
            if (!VideoShareSdk.StartRecord())
            {
                if (onFail != null)
                {
                    onFail(1, "record already started");
                }
                return;
            }
            m_OnRecordFinish = onFinish;
            m_OnRecordFail = onFail;
            return;
        }
        string path = VideoShareSdk.StopRecord();
        if (path == null)
        {
            if (m_OnRecordFail != null)
            {
                m_OnRecordFail(2, "record not started");
            }
        }
        else if (m_OnRecordFinish != null)
        {
            m_OnRecordFinish(path);
        }
        // Cleared after every stop, failed or not, so a second finish without a new start calls
        // nothing.
        m_OnRecordFinish = null;
        m_OnRecordFail = null;
    }

    public void ShareVideoToDouYin(string path, Action<bool> onSucceed, Action<int, string> onFail, string hashtag, string topic, string appId, string launchUrl)
    {
        if (VideoShareSdk.Share(path, hashtag, topic, appId, launchUrl))
        {
            if (onSucceed != null)
            {
                onSucceed(true);
            }
        }
        else if (onFail != null)
        {
            onFail(3, "no video file: " + path);
        }
    }
}
