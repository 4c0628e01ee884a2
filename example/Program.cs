using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does the host's part of loading the loading scene. It creates the scene's objects
/// (LoadingMgr, AdsManager), runs frames for the seconds given on the command line, and exits.
/// </summary>
public static class Program
{
    const float cfg_FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;

        new GameObject("LoadingMgr").AddComponent<LoadingMgr>();
        new GameObject("AdsManager").AddComponent<AdsManager>();

        Stopwatch clock = Stopwatch.StartNew();
        float frameEnd = 0f;
        while (frameEnd < seconds)
        {
            EngineLoop.Frame(cfg_FrameTime);
            frameEnd += cfg_FrameTime;
            int wait = (int)(frameEnd * 1000f - clock.ElapsedMilliseconds);
            if (wait > 0)
            {
                Thread.Sleep(wait);
            }
        }
        return 0;
    }
}
