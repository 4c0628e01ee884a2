// Part of the Unity engine stand-in: UnityEngine.Advertisements, the ad service. There are no ads:
// it is ready once initialised, and a shown ad finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished = 2
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool s_Initialized;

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

        /// <summary>The ad "plays" and finishes at once.</summary>
        public static void Show(ShowOptions showOptions)
        {
            Debug.Log("Advertisement.Show");
            if (showOptions.resultCallback != null)
            {
                showOptions.resultCallback(ShowResult.Finished);
            }
        }

        internal static void Reset()
        {
            s_Initialized = false;
        }
    }
}
