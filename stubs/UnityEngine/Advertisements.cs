// Part of the Unity engine stand-in: UnityEngine.Advertisements, the ad service. There are no ads:
// it is ready once initialised, and a shown ad ends at once, finished unless a test says otherwise.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed = 0,
        Skipped = 1,
        Finished = 2
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool s_Initialized;

        /// <summary>How the next shown ads end; only a test sets it.</summary>
        public static ShowResult NextResult = ShowResult.Finished;

        public static void Initialize(string gameId)
        {
            Debug.Log("Advertisement.Initialize(" + gameId + ")");
            s_Initialized = true;
        }

        public static bool IsReady()
        {
            return s_Initialized;
        }

        public static bool IsReady(string placementId)
        {
            return s_Initialized;
        }

        /// <summary>The placement's ad "plays" and ends at once.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement.Show(" + placementId + ")");
            if (showOptions.resultCallback != null)
            {
                showOptions.resultCallback(NextResult);
            }
        }

        internal static void Reset()
        {
            s_Initialized = false;
            NextResult = ShowResult.Finished;
        }
    }
}
