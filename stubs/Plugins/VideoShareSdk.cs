// Stand-in for the video record and share SDK behind ThirdPartDouYinShare: a plain recorder whose
// finished recording is a file in a temp folder, and a share that succeeds for an existing file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class VideoShareSdk
{
    /// <summary>Every file shared successfully, in order.</summary>
    public static List<string> SharedPaths = new List<string>();

    private static bool m_IsRecording;

    public static bool IsSupported()
    {
        return true;
    }

    /// <summary>False when a recording is already running.</summary>
    public static bool StartRecord()
    {
        if (m_IsRecording)
        {
            return false;
        }
        m_IsRecording = true;
        return true;
    }

    /// <summary>The finished recording's file, or null when nothing was recording.</summary>
    public static string StopRecord()
    {
        if (!m_IsRecording)
        {
            return null;
        }
        m_IsRecording = false;
        string folder = Path.Combine(Path.GetTempPath(), "video-record");
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, "record-" + Guid.NewGuid().ToString("N") + ".mp4");
        File.WriteAllText(path, "recorded");
        return path;
    }

    /// <summary>True and kept in SharedPaths for an existing file, false otherwise.</summary>
    public static bool Share(string path, string hashtag, string topic, string appId, string launchUrl)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return false;
        }
        SharedPaths.Add(path);
        Debug.Log("VideoShareSdk.Share(" + path + ", " + hashtag + ", " + launchUrl + ")");
        return true;
    }
}
