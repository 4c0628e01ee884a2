/*
 * Reads hardware figures from Unity's SystemInfo once and sorts the device into levels 1 to 3.
 * Init must run before GetDeviceLevel, which reads g_Instance without a null check.
 */
using UnityEngine;

public class DeviceInfo
{
    private int graphicsMemorySize;     //显存大小
    private int graphicsShaderLevel;    // 显卡等级
    private int processorCount;         //cpu个数
    private int processorFrequency;     //cpu运算速率
    private int systemMemorySize;       //内存大小
    private static DeviceInfo g_Instance;
    public static void Init()   //设备信息统一初始化
    {
        if (g_Instance == null)
        {
            g_Instance = new DeviceInfo();
            g_Instance.InitDevice();
        }
    }

    public static int GetDeviceLevel()  //获取机器配置等级
    {
        return g_Instance.Level;
    }

    public void InitDevice()
    {
        // Writes into g_Instance rather than this; the two are the same object when called from
        // Init.
        g_Instance.graphicsMemorySize = SystemInfo.graphicsMemorySize;
        g_Instance.graphicsShaderLevel = SystemInfo.graphicsShaderLevel;
        g_Instance.processorCount = SystemInfo.processorCount;
        g_Instance.processorFrequency = SystemInfo.processorFrequency;
        g_Instance.systemMemorySize = SystemInfo.systemMemorySize;
    }

    public int Level
    {
        get
        {
            // Example: 8 processors at 2400 MHz with 6000 MB of memory and shader level 30 give 3,
            // and 4 processors at 1800 MHz give 2. Any single figure under its minimum gives 1.
            if (graphicsShaderLevel < 20 || processorCount < 4 || processorFrequency < 1500 || systemMemorySize < 4000)
            {
                //机器性能较差,低等画质,动画特效只显示关键的即可
                return 1;
            }
            else if (processorCount > 6 && processorFrequency > 2000 && systemMemorySize > 5000)
            {
                //机器性能较好,支持高等画质,动画特效显示全部效果
                return 3;
            }
            else
            {
                //机器性能普通,支持中等画质,动画特效显示全部效果
                return 2;
            }
        }
    }
}
