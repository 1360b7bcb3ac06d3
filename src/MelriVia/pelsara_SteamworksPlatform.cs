/*
 * Holds static leaderboard and logged-in user state shared by all instances: readiness flags, user
 * id, score, rank and names. The instance methods here change none of these values and
 * Initiate_Leaderboards returns false, so the fields keep their initial values unless other code
 * sets them.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_SteamworksPlatform : MonoBehaviour
    {
        public static pelsara_SteamworksPlatform instance;

        public static bool isInitialized = false;
        public static bool isReady = false;

        public static bool hasLeaderboardData = false;
        public static bool hasLoggedInUserData = false;
        public static bool hasLeaderboardObject = false;

        public static ulong loggedInUserId = 0;
        public static long loggedInUserScore = 0;
        public static int loggedInUserRank = 0;
        public static string loggedInUserName = "";
        public static string loggedInUserNameFull = "";

        public void GetScores(int startRank)
        {
        }

        public void UploadLeaderboardScore(int startRank)
        {
        }



        public void GetPlayerScore()
        {
        }

        public bool Initiate_Leaderboards()
        {
            return false;
        }

        public void pelsara_Start()
        {
        }
    }
}
