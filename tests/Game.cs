// Starts the game as the host does, from nothing, for each test: the engine emptied, the build's scenes (and any a test adds), PlayerPrefs in a folder of the test's own.
using System;
using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Game
    {
        public static void Start(params Action[] extraScenes)
        {
            Engine.Reset();
            string data = Path.Combine(Path.GetTempPath(), "rcac-tests-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("RCAC_DATA_PATH", data);
            Host.Scenes.Register();
            Engine.sceneBuilders.AddRange(extraScenes);
            Engine.Boot();
        }
    }
}
