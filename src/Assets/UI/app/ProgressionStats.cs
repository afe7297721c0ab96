/*
 * Component that holds saved progression: played, screen and unlock flags, a buyer id and one
 * LevelStats per level, read from the stats object that StatsCentral saves and loads.
 */
using UnityEngine;

public class ProgressionStats : MonoBehaviour {

        public bool alreadyPlayed = false;
        public bool setScreen = false;
        public bool unlockedGame = false;
        public string buyerID;
	/// <summary>
	/// Defaults, each with levelState 0; LevelInfo.myStat matches these by systemName, so a level
	/// whose name is not listed here has no stats.
	/// </summary>
	public LevelStats[] levels = new LevelStats[]{
                                                new LevelStats().Set("random",0),
                                                new LevelStats().Set("level_01_toto",0),
                                                new LevelStats().Set("level_02_tigertrap",0),
                                                new LevelStats().Set("level_03_mine",0),
                                                new LevelStats().Set("level_04_jungle",0),
                                                new LevelStats().Set("level_05_underwater",0),
                                                new LevelStats().Set("level_06_volcano",0),
                                                new LevelStats().Set("level_13_BreedingNest",0),
                                                new LevelStats().Set("level_10_teleport",0),
                                                
                                                };

}
