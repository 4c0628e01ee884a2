/*
 * Keeps the current weather id and sky color in one lazily created shared instance. Changing the
 * weather logs the request and stores both values.
 */
using UnityEngine;

/// <summary>
/// 天气管理: 记录当前天气和天空颜色
/// </summary>
public class WeatherMgr
{
    public int CurWeather;
    public Vector4 CurSkyColor;

    #region 单例
    private static WeatherMgr g_Instance;
    public static WeatherMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new WeatherMgr();
        }
        return g_Instance;
    }
    #endregion

    /// <summary>
    /// 切换天气和天空颜色
    /// </summary>
    /// <param name="isSmooth">是否渐变</param>
    public void ChangeWeather(int weather, Vector4 skyColor, bool isSmooth)
    {
        Debugger.Log("ChangeWeather weather:{0} sky:{1} smooth:{2}", weather, skyColor, isSmooth);
        CurWeather = weather;
        CurSkyColor = skyColor;
    }

    public void ResetWeather()
    {
        CurWeather = 0;
        // The three-value constructor leaves w at 0, so the reset color is all zeros.
        CurSkyColor = new Vector4(0, 0, 0);
    }
}
