using System.Collections.Generic;
using UnityEngine;

public class BombModeRanker : GameRanker
{
    public List<int> pointsToDistribute;

    // GameRanker's Awake leaves the Explosive Goat ranker out of instance and inst: it is bombInstance.
    void OnEnable()
    {
        bombInstance = this;
    }

    public void distributePoints()
    {
    }

    public void zoomIn()
    {
    }

    public void comeBack()
    {
    }
}
