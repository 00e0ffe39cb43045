// The start: does the host's part of Unity for the game. It boots the engine stand-in, calls the
// game's BeforeSceneLoad initializers, registers the scenes the game loads by name, loads the Title
// scene and runs frames of 1/30 s. Each line on standard input names a GameObject whose Button is
// tapped, or a touch-control button the game reads, pressed for a frame (an empty line taps nothing);
// the game then runs on for a second, and on while scenes load.
using System;
using System.IO;
using System.Threading;
using StandIn;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = args.Length > 0 ? args[0]
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "town-life", "data");
            bool live = !Console.IsInputRedirected;
            Host.SetDataFolder(data);
            FlowScenes.Register(MainScene.Town);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => s_ScenesLoaded++;
            Host.Boot(typeof(TitleManager).Assembly);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
            Run(live);
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || Host.Tap(line)) { }
                else if (HostInput.IsButtonRead(line)) Press(line);
                else Console.WriteLine("[tap] nothing to tap or press named " + line);
                Run(live);
            }
            Run(live);
            return 0;
        }

        // A touch-control button held for one frame.
        static void Press(string button)
        {
            HostInput.SetButton(button, true);
            Host.Step();
            HostInput.SetButton(button, false);
        }

        static int s_ScenesLoaded;

        // One second of frames, and a second more while scenes go on loading (the way from the title
        // into the town passes several); paced at 30 a second when a player types at a terminal.
        static void Run(bool live)
        {
            for (int seconds = 0; seconds < 10; seconds++)
            {
                int loaded = s_ScenesLoaded;
                for (int i = 0; i < 30 && !Host.QuitRequested; i++)
                {
                    Host.Step();
                    if (live) Thread.Sleep(33);
                }
                if (loaded == s_ScenesLoaded) return;
            }
        }
    }
}
