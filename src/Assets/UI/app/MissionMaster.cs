/*
 * Holds the achievements in memory and moves their progress to and from PlayerPrefs. add must run
 * before startMissions, which only loads the ones already added. resetAll only zeroes memory, so
 * the saved values stay until save writes them over.
 */
using System.Collections.Generic;
using UnityEngine;

// Keeps the achievements (AchievementVO) and their progress, persisted in PlayerPrefs ("mission_<id>").
public static class MissionMaster
{
    private static List<AchievementVO> achievements = new List<AchievementVO>();

    internal static void add(AchievementVO a)
    {
        // A later achievement with the same title replaces the earlier one.
        achievements.RemoveAll(o => o.title == a.title);
        achievements.Add(a);
    }

    public static void startMissions()
    {
        foreach (AchievementVO a in achievements)
        {
            int p;
            // A missing or non-integer saved value leaves the current progress as it is.
            if (PlayerPrefs.HasKey("mission_" + a.id) && int.TryParse(PlayerPrefs.GetString("mission_" + a.id), out p))
            {
                a.progress = p;
            }
        }
    }

    public static void resetAll()
    {
        foreach (AchievementVO a in achievements)
        {
            a.progress = 0;
        }
    }

    public static void save()
    {
        foreach (AchievementVO a in achievements)
        {
            PlayerPrefs.SetString("mission_" + a.id, a.progress.ToString());
        }
    }
}
