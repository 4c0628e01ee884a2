using UnityEngine;

/// <summary>
/// The local notification host, registered once on the loading object.
/// </summary>
public class ThirdPartLocalNotifacation : MonoBehaviour
{
    private static ThirdPartLocalNotifacation g_Instance;

    public static void RegNotification(Transform trans)
    {
        if (g_Instance != null)
        {
            Debugger.LogWarning("已经注册过了");
            return;
        }
        if (trans != null)
        {
            g_Instance = trans.gameObject.AddMissingComponent<ThirdPartLocalNotifacation>();
        }
    }
}
