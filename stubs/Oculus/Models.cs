// Stand-in for Oculus.Platform.Models: the user, leaderboard entries and achievement updates carried by the platform's messages.
using System.Collections.Generic;

namespace Oculus.Platform.Models
{
    public class User
    {
        internal User(ulong id, string oculusId) { ID = id; OculusID = oculusId; }
        public ulong ID { get; }
        public string OculusID { get; }
    }

    public class LeaderboardEntry
    {
        internal LeaderboardEntry(int rank, long score, User user) { Rank = rank; Score = score; User = user; }
        public int Rank { get; }
        public long Score { get; }
        public User User { get; }
    }

    /// <summary>
    /// Only a count and an indexer over a fixed list; the Oculus list also pages, through
    /// HasNextPage and NextUrl.
    /// </summary>
    public class LeaderboardEntryList
    {
        private readonly List<LeaderboardEntry> entries;

        internal LeaderboardEntryList(List<LeaderboardEntry> entries) { this.entries = entries; }
        public int Count { get { return entries.Count; } }
        public LeaderboardEntry this[int index] { get { return entries[index]; } }
    }

    public class AchievementUpdate
    {
        internal AchievementUpdate(bool justUnlocked, string name) { JustUnlocked = justUnlocked; Name = name; }
        public bool JustUnlocked { get; }
        public string Name { get; }
    }
}
