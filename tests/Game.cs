// Starts the game as the host does, from nothing, for each test: the engine emptied, the build's scenes (and any a test adds),
// PlayerPrefs in a folder of the test run's own. Commands go through the host, as a player types them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Tests run one at a time (see the collection attribute above), since every test drives the
    /// same static engine and game state.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// The process ID keeps two test runs going at once from sharing one settings folder.
        /// </summary>
        public static readonly string dataPath = Path.Combine(Path.GetTempPath(), "rcac-tests-" + Environment.ProcessId);

        public static void Start(params Action[] extraScenes) { Start(true, extraScenes); }

        // keepSettings: a restart of the game on the same machine, with the settings saved before
        public static void Start(bool freshSettings, params Action[] extraScenes)
        {
            Engine.Reset();
            // A restart (freshSettings false) keeps the folder, so the settings saved before are
            // read again.
            if (freshSettings && Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
            Environment.SetEnvironmentVariable("RCAC_DATA_PATH", dataPath);
            // a new run of the game: its static fields as they start, then its settings loaded on the first frames
            Reset_Statics();
            // Seeded after the statics are put back, so each test starts from the same random
            // sequence.
            UnityEngine.Random.InitState(1);
            // Set after Reset_Statics, which would otherwise put it back to its starting value.
            pelsara_GlobalVariables.needToLoadSettings = true;
            Host.Scenes.Register();
            Engine.sceneBuilders.AddRange(extraScenes);
            Engine.Boot();
            // Five frames give the settings load time to finish before the first command.
            Engine.RunFrames(5);
        }

        private static List<(FieldInfo field, object value)> initialStatics;

        // The first time, notes the game's static fields as a new process has them; later, puts them back (arrays as fresh copies).
        private static void Reset_Statics()
        {
            if (initialStatics == null)
            {
                initialStatics = new List<(FieldInfo, object)>();
                foreach (Type type in typeof(GameManager).Assembly.GetTypes())
                {
                    // An open generic type has no static fields to read until it is given type
                    // arguments.
                    if (type.ContainsGenericParameters) continue;
                    // The class constructor runs first, so the values noted are those its static
                    // initializers set.
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) initialStatics.Add((f, f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null)));
                }
            }
            foreach ((FieldInfo field, object value) in initialStatics)
                field.SetValue(null, value is Array a ? a.Clone() : value);
        }

        public static void Type(params string[] commands)
        {
            foreach (string command in commands) Host.Program.Run(command);
        }

        // What the `screen` command shows.
        public static string Screen() { return Logged("screen"); }

        // What the commands print (the game's log lines and the host's answers).
        public static string Logged(params string[] commands)
        {
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try { Type(commands); }
            finally { Console.SetOut(console); }
            return log.ToString();
        }

        // Signed in as "Pilot" (the platform sign-in names the pad's player), into a room of the given match type that he creates,
        // flying; returns what was logged on the way in.
        public static string Enter_Match(pelsara_Data_Online_Game.Online_Game_Type type, float timeLimit = 300f)
        {
            Start();
            pelsara_GlobalVariables.gamePadStates[0].controllerName = "Pilot";
            Type("click Play Online", "frames 400");
            // The modes exist once the lobby has loaded. Only the asked type is left active, so
            // the room created below is of that type.
            foreach (pelsara_Data_Online_Game mode in MelriVia.pelsara_Manager_MP.instance.allGameModes)
            {
                mode.isActive = mode.typeOfMatch == type;
                mode.timeLimit = timeLimit;
            }
            return Logged("click Create Public Game", "frames 600", "key Return", "frames 60");
        }
    }
}
