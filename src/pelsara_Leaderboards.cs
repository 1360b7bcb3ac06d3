/*
 * Awake creates one in-memory score list per board name, and leaderBoardEntries holds what the UI
 * shows for the current board. Register_New_High_Score keeps at most one entry per player index on
 * the current board. It replaces that entry only with a better score and keeps the list sorted
 * best first. Load_Local_Board then copies the list into leaderBoardEntries, adds ranks and raises
 * newLeaderboardData. Boards marked in lowestScoreFirst rank ascending and all others descending.
 */
using System.Collections.Generic;
using UnityEngine;

// The leaderboards shown in the game: the entries of the current board, filled from this machine's scores or from the platform's boards
public class pelsara_Leaderboards : MonoBehaviour
{
    [System.Serializable]
    public struct Leader_Board_Entry
    {
        public ulong accountID;
        public string playerName;
        public uint playerRank;
        public uint serialPlayerRank;
        public long playerScore;
    }

    public static pelsara_Leaderboards instance;

    public static bool openingLeaderBoards;
    public static bool leaderBoardShowCurrentPlayer;
    public static bool moreRanksAvailable;
    public static bool showHighestRankingPlayer;
    public static uint currentPlayerRank;

    public string[] leaderBoardnames;
    // boards where the lowest score ranks first (times)
    public bool[] lowestScoreFirst;

    [System.NonSerialized] public int currentLeaderBoard;
    [System.NonSerialized] public int currentLeaderBoardIndex;
    [System.NonSerialized] public int lastLeaderBoardIndex;
    [System.NonSerialized] public int numLeaderboardEntries;
    [System.NonSerialized] public bool newLeaderboardData;
    [System.NonSerialized] public Leader_Board_Entry[] leaderBoardEntries = new Leader_Board_Entry[0];

    private List<Leader_Board_Entry>[] localBoards;

    void Awake()
    {
        instance = this;
        // One list per name, so currentLeaderBoard must stay below leaderBoardnames.Length for
        // either method to find its board.
        localBoards = new List<Leader_Board_Entry>[leaderBoardnames.Length];
        for (int i = 0; i < localBoards.Length; i++)
        {
            localBoards[i] = new List<Leader_Board_Entry>();
        }
    }

    // Keeps the player's best score on the current board, and sends it to the platform's board when signed in
    public void Register_New_High_Score(byte playerIndex, int score)
    {
        string playerName = pelsara_GlobalVariables.gamePadStates[playerIndex].controllerName;
        List<Leader_Board_Entry> board = localBoards[currentLeaderBoard];
        // A board index past the end of lowestScoreFirst falls back to highest score first.
        bool lowestFirst = currentLeaderBoard < lowestScoreFirst.Length && lowestScoreFirst[currentLeaderBoard];

        // Entries are matched by the player index stored in accountID, so each player index has at
        // most one entry per board.
        int existing = board.FindIndex(e => e.accountID == playerIndex);
        if (existing > -1)
        {
            long best = board[existing].playerScore;
            // Only a strictly better score replaces the kept one. With highest first and a best of
            // 500, a score of 500 or 480 returns here and 520 replaces it.
            if (lowestFirst ? score >= best : score <= best)
            {
                return;
            }
            board.RemoveAt(existing);
        }

        Leader_Board_Entry entry = new Leader_Board_Entry();
        entry.accountID = (ulong)playerIndex;
        entry.playerName = playerName;
        entry.playerScore = score;
        board.Add(entry);
        board.Sort((a, b) => lowestFirst ? a.playerScore.CompareTo(b.playerScore) : b.playerScore.CompareTo(a.playerScore));

        // This is reached only when the score was kept locally, so ties and worse scores are never
        // uploaded.
        if (pelsara_OculusPlatformInterface.isInitialized)
        {
            pelsara_OculusPlatformInterface.UploadLeaderboardScore(score);
        }
    }

    // Puts this machine's scores of the current board in the entries
    public void Load_Local_Board()
    {
        List<Leader_Board_Entry> board = localBoards[currentLeaderBoard];
        leaderBoardEntries = new Leader_Board_Entry[board.Count];

        for (int i = 0; i < board.Count; i++)
        {
            Leader_Board_Entry entry = board[i];
            // playerRank counts from zero and serialPlayerRank from one: the first entry gets 0
            // and 1.
            entry.playerRank = (uint)i;
            entry.serialPlayerRank = (uint)(i + 1);
            leaderBoardEntries[i] = entry;
        }

        numLeaderboardEntries = board.Count;
        // An empty board leaves this at -1.
        lastLeaderBoardIndex = numLeaderboardEntries - 1;
        currentLeaderBoardIndex = 0;
        // The whole local list is copied at once, so no further ranks are left to fetch.
        moreRanksAvailable = false;
        newLeaderboardData = true;
    }
}
