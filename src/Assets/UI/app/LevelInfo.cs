/*
 * Describes one level: its system and display names, solo and co-op medal score arrays and a lock
 * flag, and finds the saved progress for that level in Master.stats.
 */
using UnityEngine;

public class LevelInfo {
    public string systemName;
    public string shownName;
    public int[] medalScores;
    public int[] coopMedalScores;
    public bool lockedIfLocked;
    public int defaultState = 0;

    public LevelInfo(string systemName, string shownName, int[] medalScores,int[] coopMedalScores,bool lockedIfLocked ,int defaultState = 0) {
        this.systemName = systemName;
        this.shownName = shownName;
        this.medalScores = medalScores;
        this.coopMedalScores = coopMedalScores;
        this.lockedIfLocked = lockedIfLocked;
        this.defaultState = defaultState;
    }

    public LevelStats myStat() {
        LevelStats[] stats = Master.stats.progressionStats.levels;
        // Searches from the end, so with a repeated systemName the last entry wins; returns null
        // when no entry matches.
        for(int i = stats.Length-1;i>-1;i--) {
            if (stats[i].systemName == systemName) {
                return stats[i];
            }
        }
        return null;
    }
}
