// The start: does the host's part of Unity for the game. It boots the engine stand-in, calls the
// game's BeforeSceneLoad initializers, loads the Title scene and runs frames of 1/30 s. Each line on
// standard input names a GameObject whose Button is tapped; the game then runs on for a second.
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
            TitleScene.Register();
            Host.Boot(typeof(TitleManager).Assembly);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
            Run(live);
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (!Host.Tap(line)) Console.WriteLine("[tap] nothing to tap named " + line);
                Run(live);
            }
            Run(live);
            return 0;
        }

        // One second of frames; paced at 30 a second when a player types at a terminal.
        static void Run(bool live)
        {
            for (int i = 0; i < 30 && !Host.QuitRequested; i++)
            {
                Host.Step();
                if (live) Thread.Sleep(33);
            }
        }
    }
}
