// Stand-in for Unity's Screen, Resolution, Cursor, ScreenCapture and SystemInfo (engine stand-in; see
// DESIGN.md): settings keep their values; SystemInfo reads this machine.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Screen keeps the size that SetResolution last set. ScreenCapture writes a black PNG of that
    /// size times the supersize factor. SystemInfo reads memory size and device names from Linux
    /// system files.
    /// </summary>
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        static int s_Width = 1920, s_Height = 1080;
        public static bool fullScreen = true;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static Rect safeArea { get { return new Rect(0f, 0f, s_Width, s_Height); } }
        public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; } }
        /// <summary>
        /// A single fixed mode, where Unity lists the modes the display supports.
        /// </summary>
        public static Resolution[] resolutions { get { return new[] { new Resolution { width = 1920, height = 1080, refreshRate = 60 } }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
    }

    public static class ScreenCapture
    {
        // Nothing is drawn here, so the file is a blank (black) PNG of the screen's size.
        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int s = Math.Max(1, superSize);
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            File.WriteAllBytes(path, Png.Encode(Screen.width * s, Screen.height * s));
        }
    }

    public static class SystemInfo
    {
        static int s_Memory = -1;

        static string Read(string path) { try { return File.Exists(path) ? File.ReadAllText(path).Trim() : null; } catch (IOException) { return null; } catch (UnauthorizedAccessException) { return null; } }

        // MemTotal of /proc/meminfo in MB (0 where it cannot be read).
        public static int systemMemorySize
        {
            get
            {
                if (s_Memory < 0)
                {
                    s_Memory = 0;
                    string all = Read("/proc/meminfo");
                    if (all != null)
                    {
                        foreach (string line in all.Split('\n'))
                        {
                            if (line.StartsWith("MemTotal:")) { s_Memory = (int)(long.Parse(line.Substring(9).Replace("kB", "").Trim()) / 1024); }
                        }
                    }
                }
                return s_Memory;
            }
        }
        public static string deviceModel
        {
            get
            {
                string product = Read("/sys/devices/virtual/dmi/id/product_name"), vendor = Read("/sys/devices/virtual/dmi/id/sys_vendor");
                return string.IsNullOrEmpty(product) ? "PC" : string.IsNullOrEmpty(vendor) ? product : product + " (" + vendor + ")";
            }
        }
    }
}
