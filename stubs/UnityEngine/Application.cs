// Stand-in for UnityEngine.Application: the data folder (RCAC_DATA_PATH or the user's local data folder) and Quit, which ends the run.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("RCAC_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MelriVia", "RCAC") : path;
            }
        }
        public static bool isMobilePlatform { get { return false; } }
        public static void Quit()
        {
            StandIn.Engine.quitRequested = true;
        }
    }
}
