// Part of the Unity engine stand-in: Debug (to stdout), Input (no keys), Application, Screen,
// SystemInfo (from this machine), Network.player, LayerMask and their enums.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object s_Lock = new object();

        private static void Write(string text)
        {
            lock (s_Lock)
            {
                Console.WriteLine(text);
            }
        }

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Write("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Write("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: " + exception);
        }

    }

    public enum KeyCode
    {
        None = 0,
        K = 107
    }

    /// <summary>No keyboard here: nothing is ever pressed.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get { return "1.0"; } }
        /// <summary>The store that installed the game; none here.</summary>
        public static string installerName { get { return string.Empty; } }

        /// <summary>GAME_DATA_DIR, else ./persistent; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "persistent" : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>From the current UI culture; the invariant culture counts as English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                string lang = culture.TwoLetterISOLanguageName;
                if (lang == "iv")
                {
                    return SystemLanguage.English;
                }
                if (lang == "zh")
                {
                    string n = culture.Name;
                    if (n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO"))
                    {
                        return SystemLanguage.ChineseTraditional;
                    }
                    return n == "zh" ? SystemLanguage.Chinese : SystemLanguage.ChineseSimplified;
                }
                string english = culture.IsNeutralCulture ? culture.EnglishName : culture.Parent.EnglishName;
                if (lang == "nb" || lang == "nn" || lang == "no")
                {
                    return SystemLanguage.Norwegian;
                }
                return Enum.TryParse(english, out SystemLanguage found) ? found : SystemLanguage.Unknown;
            }
        }

    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A phone-sized screen in portrait.</summary>
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    /// <summary>This machine's figures; no GPU is queried, so the graphics ones are fixed mid-range values.</summary>
    public static class SystemInfo
    {
        private static string s_Id;

        /// <summary>GAME_DEVICE_ID, else a SHA-1 of this machine's id: stable per machine.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
                if (!string.IsNullOrEmpty(env))
                {
                    return env;
                }
                if (s_Id == null)
                {
                    string seed = ReadFirst("/etc/machine-id", "/var/lib/dbus/machine-id") ?? Environment.MachineName;
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                    s_Id = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return s_Id;
            }
        }

        public static string deviceModel
        {
            get { return ReadFirst("/sys/devices/virtual/dmi/id/product_name") ?? RuntimeInformation.OSDescription; }
        }

        public static int graphicsMemorySize { get { return 1024; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }

        /// <summary>In MHz, from /proc/cpuinfo or cpufreq; 0 when unknown.</summary>
        public static int processorFrequency
        {
            get
            {
                string max = ReadFirst("/sys/devices/system/cpu/cpu0/cpufreq/cpuinfo_max_freq");
                if (max != null && long.TryParse(max, out long khz))
                {
                    return (int)(khz / 1000);
                }
                try
                {
                    foreach (string line in File.ReadLines("/proc/cpuinfo"))
                    {
                        if (line.StartsWith("cpu MHz"))
                        {
                            return (int)double.Parse(line.Substring(line.IndexOf(':') + 1).Trim(), CultureInfo.InvariantCulture);
                        }
                    }
                }
                catch (Exception)
                {
                }
                return 0;
            }
        }

        /// <summary>In MB.</summary>
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static RuntimePlatform platform
        {
            get { return Application.platform; }
        }

        private static string ReadFirst(params string[] paths)
        {
            foreach (string path in paths)
            {
                try
                {
                    string text = File.ReadAllText(path).Trim();
                    if (text.Length > 0)
                    {
                        return text;
                    }
                }
                catch (Exception)
                {
                }
            }
            return null;
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress;
        public string guid;
    }

    public static class Network
    {
        /// <summary>This machine's first IPv4 address and a guid derived from the device id.</summary>
        public static NetworkPlayer player
        {
            get
            {
                string ip = "127.0.0.1";
                try
                {
                    foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                        {
                            continue;
                        }
                        UnicastIPAddressInformation addr = nic.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
                        if (addr != null)
                        {
                            ip = addr.Address.ToString();
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
                string guid = BitConverter.ToUInt64(hash, 0).ToString(CultureInfo.InvariantCulture);
                return new NetworkPlayer { ipAddress = ip, guid = guid };
            }
        }
    }

    public struct LayerMask
    {
        private static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }

        /// <summary>
        /// Unity's built-in layers keep their numbers; any other name is one of the game's own layers
        /// and gets the next free user layer (from 8) the first time it is asked for.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            lock (s_Names)
            {
                int free = -1;
                for (int i = 0; i < 32; i++)
                {
                    if (s_Names[i] == layerName)
                    {
                        return i;
                    }
                    if (free < 0 && i >= 8 && s_Names[i] == null)
                    {
                        free = i;
                    }
                }
                if (free >= 0 && !string.IsNullOrEmpty(layerName))
                {
                    s_Names[free] = layerName;
                }
                return free;
            }
        }

    }
}
