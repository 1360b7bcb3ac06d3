/*
 * Wraps the platform SDK calls the game uses: startup and entitlement check, loading the signed-in
 * user, reading and writing leaderboard entries, and unlocking achievements. All state is static,
 * and each request is asynchronous: its OnComplete handler copies the result into fields here and
 * into pelsara_MP, pelsara_GlobalVariables and pelsara_Leaderboards. Startup is ordered:
 * pelsara_Start initializes the core and asks for entitlement, and only a passed entitlement sets
 * isInitialized and isReady and then requests the user and their score. Opening the leaderboards
 * chains a one-entry lookup of the viewer's own rank into a fetch of a 50-entry page around that
 * rank.
 */
using System;
using Oculus.Platform;
using Oculus.Platform.Models;
using MelriVia;

public class pelsara_OculusPlatformInterface
{
    /// <summary>
    /// Values for statusCode, where HasError treats anything but STATUS_OK as an error; critical is
    /// set by a failed entitlement or page fetch, minor by the other failed requests.
    /// </summary>
    public const int STATUS_OK = 0;
    public const int STATUS_CRITICAL_FAILURE = 1;
    public const int STATUS_MINOR_FAILURE = 2;

    /// <summary>
    /// Only a passed entitlement check sets this back to STATUS_OK; every other handler can only
    /// move it to a failure value.
    /// </summary>
    public static int statusCode = STATUS_OK;
    
    /// <summary>
    /// isInitialized and isReady are set together, only once entitlement passes, and
    /// RequestCurrentUser and GetScores do nothing until then.
    /// </summary>
    public static bool isInitialized = false,
                        isReady = false,
                        hasLoggedInUserData = false;

    public static ulong loggedInUserId = 0;
    public static string loggedInUserName = "", loggedInUserNameFull = "";

    public static long loggedInUserScore = 0;
    public static int loggedInUserRank = 0;

    /// <summary>
    /// Set once Core.Initialize and the entitlement request return without throwing, before the
    /// entitlement result is known, so it can be true while isInitialized is still false.
    /// </summary>
    public static bool initialized = false;

    public static User loggedInUser = null;

    public static void pelsara_Start()
    {
        // Online play stays off until OnGetLoggedInUser succeeds, and the local player is index 0
        // for the name written there.
        pelsara_MP.onlinePlayAvailable = false;
        pelsara_GlobalVariables.controllingPlayerIndex = 0;
        // The early return skips a second entitlement request when the core is already up.
        if (Oculus.Platform.Core.IsInitialized())
            return;

        try
        {
            Oculus.Platform.Core.Initialize();
            Oculus.Platform.Entitlements.IsUserEntitledToApplication().OnComplete(OnCheckEntitlement);
            initialized = true;
        }
        catch (Exception)
        {
            // Any exception from initialization or the request quits the application, and
            // initialized stays false.
            UnityEngine.Application.Quit();
        }
    }

    static void OnCheckEntitlement(Oculus.Platform.Message msg)
    {
        if (msg.IsError)
        {
            statusCode = STATUS_CRITICAL_FAILURE;
            UnityEngine.Application.Quit();
        }
        else
        {
            statusCode = STATUS_OK;
            isInitialized = true;
            isReady = true;
            // Both requests go out back to back and complete independently, so the score may
            // arrive before or after the user data.
            RequestCurrentUser();
            GetPlayerScore();
        }
    }

    public static bool HasError()
    {
        return statusCode != STATUS_OK;
    }

    public static void RequestCurrentUser()
    {
        if (!isInitialized || !isReady)
            return;

        Oculus.Platform.Users.GetLoggedInUser().OnComplete(OnGetLoggedInUser);
    }

    static void OnGetLoggedInUser(Oculus.Platform.Message<User> msg)
    {
        if (msg.IsError)
        {
            statusCode = STATUS_MINOR_FAILURE;
            return;
        }

        loggedInUser = msg.Data;
        hasLoggedInUserData = true;

        loggedInUserId = loggedInUser.ID;

        loggedInUserNameFull = loggedInUser.OculusID;
        // Names over 24 characters are cut to their first 24, for example a 30-character ID keeps
        // characters 0 to 23, and shorter names pass through unchanged.
        loggedInUserName = loggedInUserNameFull.Length > 24 ? loggedInUserNameFull.Substring(0, 24) : loggedInUserNameFull;
        pelsara_MP.currentPlayerName = loggedInUserName;
        pelsara_GlobalVariables.gamePadStates[(int)pelsara_GlobalVariables.controllingPlayerIndex].controllerName = loggedInUserName;

        pelsara_MP.onlinePlayAvailable = true;
    }

    public static void GetPlayerScore()
    {
        // Reads one entry centred on the viewer from the board named by the current leaderboard
        // index, and the result goes to OnGetLoggedInUserScore.
        Oculus.Platform.Leaderboards.GetEntries(pelsara_Leaderboards.instance.leaderBoardnames[pelsara_Leaderboards.instance.currentLeaderBoard], 1, LeaderboardFilterType.None, LeaderboardStartAt.CenteredOnViewer).OnComplete(OnGetLoggedInUserScore);
    }

    static void OnGetLoggedInUserScore(Oculus.Platform.Message<LeaderboardEntryList> msg)
    {
        // An empty list, meaning the viewer has no entry, counts as a minor failure, and
        // openingLeaderBoards is left set.
        if (msg.IsError || msg.Data == null || msg.Data.Count < 1)
        {
            statusCode = STATUS_MINOR_FAILURE;
            return;
        }

        Oculus.Platform.Models.LeaderboardEntry entry = msg.Data[0];
        loggedInUserRank = entry.Rank;
        loggedInUserScore = entry.Score;

        pelsara_Leaderboards.leaderBoardShowCurrentPlayer = true;
        pelsara_Leaderboards.currentPlayerRank = (uint)loggedInUserRank;
        pelsara_GlobalVariables.playerScores[0].mpHighScore = loggedInUserScore;
        // The multiplayer best only ever rises: a board score of 1200 over a local 900 gives 1200,
        // while 800 leaves 900.
        pelsara_GlobalVariables.mpScore = loggedInUserScore > pelsara_GlobalVariables.mpScore ? (int)loggedInUserScore : pelsara_GlobalVariables.mpScore;
        pelsara_GlobalVariables.playerScores[0].haveLeaderBoardScore = true;
        pelsara_GlobalVariables.playerScores[0].rank = (uint)loggedInUserRank;
        pelsara_GlobalVariables.playerScores[0].serialRank = (uint)loggedInUserRank;

        // Only a lookup started by Initiate_Leaderboards goes on to load a page, and the flag is
        // cleared first so later score refreshes don't fetch again.
        if (pelsara_Leaderboards.openingLeaderBoards)
        {
            pelsara_Leaderboards.openingLeaderBoards = false;
            uint globalStartIndex = 0;
            // Starts the page 25 ranks above the viewer so they land mid-page: rank 100 gives 75,
            // and rank 10 gives 0, which keeps the uint cast from wrapping.
            if (loggedInUserRank < 25)
            {
                globalStartIndex = 0;
            }
            else
                globalStartIndex = (uint)(loggedInUserRank - 25);

            GetScores(globalStartIndex);//Get Players Score around player's current score
        }
    }

    public static void GetScores(uint globalStartIndex)
    {
        if (!isReady || !isInitialized)
        {
            statusCode = STATUS_MINOR_FAILURE;
            return;
        }

        // Asks for 50 entries after the given rank, which OnGetLeaderboardEntries copies into
        // pelsara_Leaderboards.
        Oculus.Platform.Leaderboards.GetEntriesAfterRank(pelsara_Leaderboards.instance.leaderBoardnames[pelsara_Leaderboards.instance.currentLeaderBoard], 50, globalStartIndex).OnComplete(OnGetLeaderboardEntries);
    }

    /// <summary>
    /// Scratch for the entry being copied in the loop below.
    /// </summary>
    static Oculus.Platform.Models.LeaderboardEntry entry;

    static void OnGetLeaderboardEntries(Message<LeaderboardEntryList> msg)
    {
        // The error is recorded but processing goes on, and a null list counts as zero entries, so
        // the previous page stays in place.
        if (msg.IsError)
        {
            statusCode = STATUS_CRITICAL_FAILURE;
        }

        int numReceived = (msg.Data == null) ? 0 : msg.Data.Count;
        if (numReceived > 0)
        {
            // A new array replaces the old page, and numLeaderboardEntries is then rebuilt from
            // zero by counting only the entries copied.
            pelsara_Leaderboards.instance.leaderBoardEntries = new pelsara_Leaderboards.Leader_Board_Entry[numReceived];
            pelsara_Leaderboards.instance.numLeaderboardEntries = numReceived;


            uint currentHighest = pelsara_Leaderboards.instance.currentLeaderBoardIndex < numReceived ? pelsara_Leaderboards.instance.leaderBoardEntries[pelsara_Leaderboards.instance.currentLeaderBoardIndex].serialPlayerRank : 0u;

            pelsara_Leaderboards.instance.numLeaderboardEntries = 0;
            pelsara_Leaderboards.instance.currentLeaderBoardIndex = 0;
            int amountEntries = (numReceived > 50 ? 50 : numReceived);
            // moreRanksAvailable is true only when more than 50 arrive, and at most the first 50
            // are copied.
            pelsara_Leaderboards.moreRanksAvailable = (numReceived > 50);

            for (int i = 0; i < 50 && i < amountEntries; i++)
            {
                entry = msg.Data[i];

                // An entry with a negative rank leaves its slot at i as a default value and isn't
                // counted.
                if (entry.Rank > -1)
                {
                    pelsara_Leaderboards.instance.numLeaderboardEntries++;

                    pelsara_Leaderboards.instance.leaderBoardEntries[i].accountID = entry.User.ID;

                    pelsara_Leaderboards.instance.leaderBoardEntries[i].playerName = entry.User.OculusID;

                    pelsara_Leaderboards.instance.leaderBoardEntries[i].playerRank = (uint)entry.Rank;

                    // The serial rank is one more than the reported rank, so rank 0 becomes 1.
                    pelsara_Leaderboards.instance.leaderBoardEntries[i].serialPlayerRank = (uint)(entry.Rank + 1);

                    pelsara_Leaderboards.instance.leaderBoardEntries[i].playerScore = entry.Score;
                    // The highlighted row is the logged-in user's own row when showing the current
                    // player; otherwise, unless the top player is wanted, it is the row whose
                    // serial rank equals currentHighest.
                    if (pelsara_Leaderboards.leaderBoardShowCurrentPlayer)
                    {
                        if (loggedInUserId == entry.User.ID)
                        {
                            pelsara_Leaderboards.instance.currentLeaderBoardIndex = i;
                        }
                    }
                    else
                    {
                        if (!pelsara_Leaderboards.showHighestRankingPlayer)
                        {
                            if (pelsara_Leaderboards.instance.leaderBoardEntries[i].serialPlayerRank == currentHighest)
                                pelsara_Leaderboards.instance.currentLeaderBoardIndex = i;
                        }
                    }

                }
            }

            // Index of the last counted row, which is -1 when every entry was skipped.
            pelsara_Leaderboards.instance.lastLeaderBoardIndex = pelsara_Leaderboards.instance.numLeaderboardEntries - 1;

            // Showing the current player is one-shot, so later pages use the other selection rule.
            pelsara_Leaderboards.leaderBoardShowCurrentPlayer = false;

			// When the top player is wanted, or the page has ten or fewer rows, the selection
			// returns to row 0, overriding any match above.
			if(pelsara_Leaderboards.showHighestRankingPlayer || pelsara_Leaderboards.instance.numLeaderboardEntries <= 10)
			{
			pelsara_Leaderboards.instance.currentLeaderBoardIndex = 0;
			}


            pelsara_Leaderboards.instance.newLeaderboardData = true;
            if (OnLoadCallback != null)
                OnLoadCallback.Invoke();
        }
    }

    public static void UploadLeaderboardScore(long score)
    {
        // Writes the score to the currently selected board.
        Oculus.Platform.Leaderboards.WriteEntry(pelsara_Leaderboards.instance.leaderBoardnames[pelsara_Leaderboards.instance.currentLeaderBoard], score).OnComplete(OnUploadLeaderboardScore);
    }

    static void OnUploadLeaderboardScore(Oculus.Platform.Message<bool> msg)
    {
        if (msg.IsError)
        {
            statusCode = STATUS_MINOR_FAILURE;
        }

        // The upload callback runs after both success and error, so a listener can't tell them
        // apart without checking statusCode.
        if (OnUploadCallback != null)
            OnUploadCallback.Invoke();
    }

    static callback OnUploadCallback;
    static callback OnLoadCallback;

    public static void UnlockAchivement(string name)
    {
        // The unlock request reports back only on failure, which sets a minor status.
        Oculus.Platform.Achievements.Unlock(name).OnComplete(OnUnlockAchievement);
    }

    public static void OnUnlockAchievement(Message<AchievementUpdate> data)
    {
        if (data.IsError)
        {
            statusCode = STATUS_MINOR_FAILURE;
            return;
        }
    }

    /// <summary>
    /// Returns false before entitlement has passed. A true result means only that the score lookup
    /// was sent: the page itself is loaded later, from OnGetLoggedInUserScore.
    /// </summary>
    public static bool Initiate_Leaderboards()
    {
        if (!isInitialized)
            return false;

        pelsara_Leaderboards.openingLeaderBoards = true;
        GetPlayerScore();//Get Player's Current Score
        return true;
    }

    delegate void callback();
}
