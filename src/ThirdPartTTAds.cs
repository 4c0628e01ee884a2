using UnityEngine;

namespace Advertisements
{
    /// <summary>
    /// The ad SDK's host, registered once on the loading object; its SDK side is started on the
    /// Android side, through the same bridge class as AppLog.
    /// </summary>
    public class ThirdPartTTAds : MonoBehaviour
    {
        private static ThirdPartTTAds g_Instance;

        public static void Init(Transform trans)
        {
            if (g_Instance != null)
            {
                Debugger.LogWarning("已经注册过了");
                return;
            }
            if (trans != null)
            {
                g_Instance = trans.gameObject.AddMissingComponent<ThirdPartTTAds>();
                new AndroidJavaObject(AppLog.cfg_ClassName).Call("InitTTAds");
            }
        }
    }
}
