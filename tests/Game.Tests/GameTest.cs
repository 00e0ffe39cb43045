using System;
using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Every test runs in a fresh world of the engine stand-in with its own temporary data folder.
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataFolder;

        protected GameTest()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Host.Reset(DataFolder);
            Host.PrintUi = false;
        }

        public void Dispose()
        {
            Host.Reset(DataFolder);
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }
    }
}
