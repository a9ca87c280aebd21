/*
 * Provides thin static wrappers over Steamworks user stats that do nothing unless SteamManager
 * reports it is initialized. Awake stores the latest instance in the static field.
 */
using UnityEngine;

public class SteamScript : MonoBehaviour
{
    public static SteamScript instance;
    private void Awake()
    {
        instance = this;
    }
    public static void UnlockAchievement(string x)
    {
        if (SteamManager.Initialized)
        {
            bool pchAchievement;
            Steamworks.SteamUserStats.GetAchievement(x, out pchAchievement);
            // Only an achievement that is not yet unlocked is set and stored, so repeated calls
            // send no further store request.
            if (!pchAchievement)
            {
                Steamworks.SteamUserStats.SetAchievement(x);
                Steamworks.SteamUserStats.StoreStats();
            }
        }
    }
    public static void SetStatNumber(string x, int y)
    {
        if (SteamManager.Initialized)
        {
            Steamworks.SteamUserStats.SetStat(x, y);
            Steamworks.SteamUserStats.StoreStats();
        }
    }
    public static void IncrementStat(string x)
    {
    }
}
