// Stand-in for the Steamworks store API: achievements and stats recorded in memory, new ones logged.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static readonly HashSet<string> Achievements = new HashSet<string>();
        public static readonly Dictionary<string, int> Stats = new Dictionary<string, int>();
        public static int StoreCount;

        public static void Reset() { Achievements.Clear(); Stats.Clear(); StoreCount = 0; }

        /// <summary>
        /// Returns true for any name in this stub, unlike Steamworks, which returns false when the
        /// name is not a defined achievement.
        /// </summary>
        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = Achievements.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            if (Achievements.Add(name)) Debug.Log("Achievement unlocked: " + name);
            return true;
        }

        public static bool SetStat(string name, int value) { Stats[name] = value; return true; }

        public static bool StoreStats() { StoreCount++; return true; }
    }
}

/// <summary>The store session holder; always initialized here.</summary>
public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; set; } = true;
}
