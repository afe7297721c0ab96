/*
 * Settings and running totals for one multiplayer session: point targets, match counts, item
 * toggles, luck, skill and stats for four players, and the binding of computer players to slots.
 * newSession clears the per-session values and broadcasts "reset", and compileComputerPlayers
 * places computer players into free slots between two broadcasts on Master.caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class SessionStats {

    public int numPointsToGet = 3000;
    public int[] numPointsToGetArray = new int[] { 1500, 2000, 3000, 4000 };
    public int numMatchesToWin = 2;
    public int powerupFrequency;
    public Dictionary<string, bool> itemSwitch = new Dictionary<string, bool>() { { "ReverseMagnet", true }, { "SuperToto", true },{ "Bleeding", true },{ "Magnet", true },{"Seeker",true},{"Bomb",true},{"Aura",true},{"PiggyBank",true},{"StealingCross",true} };
    public float[] playerLuck = new float[4];
    public float[] playerSkill = new float[4];
    public PlayerStats[] playerStats = new PlayerStats[]{new PlayerStats(),new PlayerStats(),new PlayerStats(),new PlayerStats()};
    public string currentMode;
    public bool headHunter = true;
    
    public bool began = false;

    public int stealingCross;
    public int magnets;

    public int gameObjectNumToDelete;

    public int numMatchesToWinBomb = 3;
    public int numMatchesToWinBombHeadHunt = 5;

    public int[] playerBind = new int[4];
    public int pointsToGetIndex = 2;

    public bool selectLevel = false;
    public bool selectLevelExplosive = false;

    public List<int> computerNumbers = new List<int>();
    public List<int> computerBinds = new List<int>();

    public int aiDifficulty = 3;

    public void newSession(bool resetStatsOnly = false)
    {
        // Only a session that has begun is reset; a second call in a row does nothing.
        if (!began)
        {
            return;
        }
        began = false;
        // Each of the four players gets a new random luck between 0 and 0.7.
        playerLuck = new float[] { Random.Range(0, 0.7f), Random.Range(0, 0.7f), Random.Range(0, 0.7f), Random.Range(0, 0.7f) };
        playerSkill = new float[4];
        playerStats = new PlayerStats[] { new PlayerStats(), new PlayerStats(), new PlayerStats(), new PlayerStats() };
        PlayerStats.totalTime = 0;
        PlayerStats.numGames = 0;
        stealingCross = magnets = 0;
        gameObjectNumToDelete = 0;
        UIToto.points = new List<string>[] { new List<string>(), new List<string>(), new List<string>(), new List<string>() }; 

        
        // Listeners are told to reset after the values above have been cleared.
        Master.caller.Call("reset");

        GameRanker.bestScoreBomb = 0;
    }

    internal void compileComputerPlayers()
    {
        FPI.players.Clear();
        computerNumbers.Clear();     
        computerBinds.Clear();
        
        playerBind[0] = playerBind[1] = playerBind[2] = playerBind[3] = 0;
        // Listeners may fill computerNumbers, playerBind and FPI.players between this call and the
        // loop below.
        Master.caller.Call("compileComputers1");
        int i = computerNumbers.Count;
        // Computer numbers are taken last to first, each into the highest free slot: with slots 0
        // and 1 bound and numbers [7, 9], 9 goes to slot 3 as player 4, then 7 to slot 2 as player
        // 3.
        while (i-- > 0) {
            int computerPlayerNumber = -1;

            int j = playerBind.Length;
            while (j-- > 0)
            {
                if (playerBind[j] == 0)
                {
                    playerBind[j] = computerNumbers[i];
                    computerPlayerNumber = j + 1;
                    computerBinds.Add(computerPlayerNumber);
                    UIToto.selectedTotos[j] = true;
                    break;
                }
            }
            
            
            // The last -1 entry in FPI.players receives the new player number; when no slot was
            // free computerPlayerNumber is still -1, so that entry stays -1.
            j = FPI.players.Count;
            while (j-- > 0)
            {
                if (FPI.players[j] == -1)
                {
                    FPI.players[j] = computerPlayerNumber;
                    break;
                }
            }            
        }
        computerNumbers.Clear();
        Master.caller.Call("compileComputers");
    }
}
