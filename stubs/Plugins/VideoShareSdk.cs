// Stand-in for the video record and share SDK behind ThirdPartDouYinShare: a plain recorder whose
// finished recording is a file in a temp folder, and a share that succeeds for an existing file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class VideoShareSdk
{
    public static string Folder = Path.Combine(Path.GetTempPath(), "video-record");
    public static bool IsRecording { get; private set; }
    /// <summary>Every file shared successfully, in order.</summary>
    public static List<string> SharedPaths = new List<string>();

    private static float m_StartTime;

    public static bool IsSupported()
    {
        return true;
    }

    /// <summary>False when a recording is already running.</summary>
    public static bool StartRecord()
    {
        if (IsRecording)
        {
            return false;
        }
        IsRecording = true;
        m_StartTime = Time.time;
        return true;
    }

    /// <summary>The finished recording's file, or null when nothing was recording.</summary>
    public static string StopRecord()
    {
        if (!IsRecording)
        {
            return null;
        }
        IsRecording = false;
        Directory.CreateDirectory(Folder);
        string path = Path.Combine(Folder, "record-" + Guid.NewGuid().ToString("N") + ".mp4");
        File.WriteAllText(path, "recorded " + (Time.time - m_StartTime) + " s");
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
