// Part of the Unity engine stand-in: Debug (to stdout), Input (no keys), Application, Screen,
// SystemInfo (from this machine), Network.player, LayerMask and their enums.
using System;
using System.Collections.Generic;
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
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public enum KeyCode
    {
        K = 107
    }

    /// <summary>No keyboard here: nothing is ever pressed.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        Russian = 30,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always "1.0" here, where Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        /// <summary>The store that installed the game; none here.</summary>
        public static string installerName { get { return string.Empty; } }

        /// <summary>GAME_DATA_DIR, else ./persistent; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                // A relative "persistent" resolves against the working directory, so the folder
                // moves with where the process starts, where Unity picks a fixed folder per
                // platform.
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "persistent" : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>From the current UI culture; the invariant culture counts as English, a language the game does not name as Unknown.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string n = CultureInfo.CurrentUICulture.Name;
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "zh":
                        if (n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO"))
                        {
                            return SystemLanguage.ChineseTraditional;
                        }
                        return n == "zh" ? SystemLanguage.Chinese : SystemLanguage.ChineseSimplified;
                    case "iv":
                    case "en":
                        return SystemLanguage.English;
                    case "fr":
                        return SystemLanguage.French;
                    case "ru":
                        return SystemLanguage.Russian;
                    default:
                        return SystemLanguage.Unknown;
                }
            }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>A phone-sized screen in portrait.</summary>
    public static class Screen
    {
        /// <summary>
        /// Fixed here, where Unity reports the current screen or window size in pixels.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        /// <summary>
        /// Only stored here and has no effect, where in Unity the value controls when the screen
        /// dims.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }

    /// <summary>This machine's figures; no GPU is queried, so the graphics ones are fixed mid-range values.</summary>
    public static class SystemInfo
    {
        /// <summary>GAME_DEVICE_ID, else a SHA-1 of this machine's name: stable per machine.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
                if (!string.IsNullOrEmpty(env))
                {
                    return env;
                }
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
            }
        }

        public static string deviceModel
        {
            // The operating system's description here, not a hardware model name as Unity gives.
            get { return RuntimeInformation.OSDescription; }
        }

        public static int graphicsMemorySize { get { return 1024; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }

        /// <summary>In MHz, from /proc/cpuinfo; 0 when unknown.</summary>
        public static int processorFrequency
        {
            get
            {
                // Only the first "cpu MHz" line is read, so Windows and macOS always give 0, where
                // Unity reports a frequency on them too.
                string line = File.Exists("/proc/cpuinfo") ? File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith("cpu MHz")) : null;
                return line == null ? 0 : (int)double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>In MB.</summary>
        public static int systemMemorySize
        {
            // This is the memory the .NET GC may use, which a container or heap limit can lower,
            // not the installed RAM that Unity reports.
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress;
        public string guid;
    }

    public static class Network
    {
        /// <summary>This machine's first IPv4 address, and the device id as guid.</summary>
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
                return new NetworkPlayer { ipAddress = ip, guid = SystemInfo.deviceUniqueIdentifier };
            }
        }
    }

    public struct LayerMask
    {
        private static readonly List<string> s_Names = new List<string>();

        /// <summary>The game's own layers: each name gets the next user layer (from 8) the first time it is asked for.</summary>
        public static int NameToLayer(string layerName)
        {
            // Every unknown name gets a new layer here, so this never returns -1 as Unity does for
            // an undefined name, and from the 25th name it goes past Unity's highest layer, 31.
            if (!s_Names.Contains(layerName))
            {
                s_Names.Add(layerName);
            }
            return 8 + s_Names.IndexOf(layerName);
        }
    }
}
