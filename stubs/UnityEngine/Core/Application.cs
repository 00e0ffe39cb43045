// Stand-in for Unity's Application and its enums (engine stand-in; see DESIGN.md): paths set by the
// host, language from the environment, this machine's platform, Quit ends the host run.
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese,
        Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak,
        Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional,
        Unknown
    }

    public static class Application
    {
        public delegate void LowMemoryCallback();
        public static event LowMemoryCallback lowMemory;
        internal static void ClearEvents() { lowMemory = null; }

        internal static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "standin-data");
        public static string version { get; set; } = "1.0";
        public static string persistentDataPath { get { return s_PersistentDataPath; } }
        public static RuntimePlatform platform { get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LC_ALL");
                if (string.IsNullOrEmpty(lang)) lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                // Only these languages are told apart here, by the first two letters of LC_ALL or
                // LANG, and any other or unset locale gives English, whereas Unity reports the
                // system's own language or Unknown.
                switch (lang.Length >= 2 ? lang.Substring(0, 2).ToLowerInvariant() : "")
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "zh": return lang.Contains("TW") || lang.Contains("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "ko": return SystemLanguage.Korean;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "es": return SystemLanguage.Spanish;
                    case "it": return SystemLanguage.Italian;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ru": return SystemLanguage.Russian;
                    default: return SystemLanguage.English;
                }
            }
        }
        public static void Quit() { Host.QuitRequested = true; }
        /// <summary>
        /// The exit code is dropped here, whereas Unity ends the process with it.
        /// </summary>
        public static void Quit(int exitCode) { Quit(); }
        /// <summary>
        /// This only prints the URL, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }
}
