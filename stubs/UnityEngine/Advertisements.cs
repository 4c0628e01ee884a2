// Part of the Unity engine stand-in: UnityEngine.Advertisements, the ad service. There are no ads:
// it is ready once initialised, and a shown ad finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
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

        /// <summary>The ad "plays" and finishes at once; Failed when the service is not initialised.</summary>
        public static void Show(ShowOptions showOptions)
        {
            Debug.Log("Advertisement.Show");
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(s_Initialized ? ShowResult.Finished : ShowResult.Failed);
            }
        }

        internal static void Reset()
        {
            s_Initialized = false;
        }
    }
}
