// Starts the game as the host does, from nothing, for each test: the engine emptied, the build's scenes (and any a test adds),
// PlayerPrefs in a folder of the test run's own. Commands go through the host, as a player types them.
using System;
using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Game
    {
        public static readonly string dataPath = Path.Combine(Path.GetTempPath(), "rcac-tests-" + Environment.ProcessId);

        public static void Start(params Action[] extraScenes) { Start(true, extraScenes); }

        // keepSettings: a restart of the game on the same machine, with the settings saved before
        public static void Start(bool freshSettings, params Action[] extraScenes)
        {
            Engine.Reset();
            if (freshSettings && Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
            Environment.SetEnvironmentVariable("RCAC_DATA_PATH", dataPath);
            // a new run of the game loads its settings on the first frames, in free flight
            pelsara_GlobalVariables.needToLoadSettings = true;
            pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeFreeFlight;
            MelriVia.pelsara_Time.realTimeSinceStartUp = pelsara_Main_Game.realTimeSinceStartUp = 0f;
            Host.Scenes.Register();
            Engine.sceneBuilders.AddRange(extraScenes);
            Engine.Boot();
            Engine.RunFrames(5);
        }

        public static void Type(params string[] commands)
        {
            foreach (string command in commands) Host.Program.Run(command);
        }

        // What the `screen` command shows.
        public static string Screen()
        {
            TextWriter console = Console.Out;
            StringWriter screen = new StringWriter();
            Console.SetOut(screen);
            try { Host.Program.Run("screen"); }
            finally { Console.SetOut(console); }
            return screen.ToString();
        }
    }
}
