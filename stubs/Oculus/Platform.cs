// Stand-in for the Oculus Platform SDK (store, sign-in, leaderboards, achievements): not entitled unless a test says so (the refusal is logged); leaderboards and achievements are kept in memory; answers arrive on a later frame.
using System;
using System.Collections.Generic;
using Oculus.Platform.Models;
using UnityEngine;

namespace Oculus.Platform
{
    public enum LeaderboardFilterType { None = 0 }
    public enum LeaderboardStartAt { CenteredOnViewer = 1 }

    public class Message
    {
        public delegate void Callback(Message message);

        internal Message(bool isError) { IsError = isError; }
        public bool IsError { get; }
    }

    public class Message<T> : Message
    {
        public new delegate void Callback(Message<T> message);

        internal Message(bool isError, T data) : base(isError) { Data = data; }
        public T Data { get; }
    }

    public class Request
    {
        private readonly Message answer;

        internal Request(Message answer) { this.answer = answer; }

        public Request OnComplete(Message.Callback callback)
        {
            CallbackRunner.Deliver(() => callback(answer));
            return this;
        }
    }

    public sealed class Request<T> : Request
    {
        private readonly Message<T> answer;

        internal Request(Message<T> answer) : base(answer) { this.answer = answer; }

        public Request<T> OnComplete(Message<T>.Callback callback)
        {
            CallbackRunner.Deliver(() => callback(answer));
            return this;
        }
    }

    // Hands the answers to their callbacks on a later frame, as the SDK's own runner does.
    internal sealed class CallbackRunner : MonoBehaviour
    {
        private static CallbackRunner current;
        private readonly List<(int frame, Action call)> pending = new List<(int, Action)>();

        internal static void Deliver(Action call)
        {
            if (current == null)
            {
                GameObject go = new GameObject("Oculus.Platform.CallbackRunner");
                DontDestroyOnLoad(go);
                current = go.AddComponent<CallbackRunner>();
            }
            current.pending.Add((Time.frameCount, call));
        }

        private void Update()
        {
            List<(int frame, Action call)> due = pending.FindAll(p => p.frame < Time.frameCount);
            pending.RemoveAll(p => p.frame < Time.frameCount);
            foreach (var p in due)
            {
                try { p.call(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public static class Core
    {
        private static bool initialized;

        public static bool IsInitialized() { return initialized; }
        public static void Initialize(string appId = null) { initialized = true; }
    }

    public static class Entitlements
    {
        // A test's own switch: the local user owns the game. Nothing else sets it.
        public static bool entitledForTests;

        // Refused, the platform says why on the log when the answer arrives.
        public static Request IsUserEntitledToApplication()
        {
            if (!entitledForTests) CallbackRunner.Deliver(() => Debug.LogError("Oculus Platform: the entitlement check failed: the user is not entitled to this application"));
            return new Request(new Message(!entitledForTests));
        }
    }

    public static class Users
    {
        internal static readonly User localUser = new User(1, "LocalPlayer");

        public static Request<User> GetLoggedInUser()
        {
            return new Request<User>(Entitlements.entitledForTests ? new Message<User>(false, localUser) : new Message<User>(true, null));
        }
    }

    public static class Leaderboards
    {
        private static readonly Dictionary<string, List<(User user, long score)>> boards = new Dictionary<string, List<(User, long)>>();

        public static Request<bool> WriteEntry(string leaderboardName, long score)
        {
            if (!Entitlements.entitledForTests) return new Request<bool>(new Message<bool>(true, false));
            List<(User user, long score)> board = Board(leaderboardName);
            int mine = board.FindIndex(e => e.user.ID == Users.localUser.ID);
            bool better = mine < 0 || score > board[mine].score;
            if (better)
            {
                if (mine >= 0) board.RemoveAt(mine);
                board.Add((Users.localUser, score));
                board.Sort((a, b) => b.score.CompareTo(a.score));
            }
            return new Request<bool>(new Message<bool>(false, better));
        }

        public static Request<LeaderboardEntryList> GetEntries(string leaderboardName, int limit, LeaderboardFilterType filter, LeaderboardStartAt startAt)
        {
            if (!Entitlements.entitledForTests) return Failed();
            List<(User user, long score)> board = Board(leaderboardName);
            int mine = board.FindIndex(e => e.user.ID == Users.localUser.ID);
            if (mine < 0) return Answer(board, 0, 0);
            int first = Math.Max(0, Math.Min(mine - (limit - 1) / 2, board.Count - limit));
            return Answer(board, first, limit);
        }

        public static Request<LeaderboardEntryList> GetEntriesAfterRank(string leaderboardName, int limit, ulong afterRank)
        {
            if (!Entitlements.entitledForTests) return Failed();
            List<(User user, long score)> board = Board(leaderboardName);
            return Answer(board, (int)Math.Min(afterRank, (ulong)board.Count), limit);
        }

        private static List<(User user, long score)> Board(string name)
        {
            if (!boards.TryGetValue(name, out List<(User, long)> board)) boards[name] = board = new List<(User, long)>();
            return board;
        }

        private static Request<LeaderboardEntryList> Answer(List<(User user, long score)> board, int first, int limit)
        {
            List<LeaderboardEntry> entries = new List<LeaderboardEntry>();
            for (int i = first; i < board.Count && entries.Count < limit; i++)
                entries.Add(new LeaderboardEntry(i + 1, board[i].score, board[i].user));
            return new Request<LeaderboardEntryList>(new Message<LeaderboardEntryList>(false, new LeaderboardEntryList(entries)));
        }

        private static Request<LeaderboardEntryList> Failed()
        {
            return new Request<LeaderboardEntryList>(new Message<LeaderboardEntryList>(true, null));
        }
    }

    public static class Achievements
    {
        private static readonly HashSet<string> unlocked = new HashSet<string>();

        public static Request<AchievementUpdate> Unlock(string name)
        {
            if (!Entitlements.entitledForTests) return new Request<AchievementUpdate>(new Message<AchievementUpdate>(true, null));
            bool justUnlocked = unlocked.Add(name);
            return new Request<AchievementUpdate>(new Message<AchievementUpdate>(false, new AchievementUpdate(justUnlocked, name)));
        }
    }
}
