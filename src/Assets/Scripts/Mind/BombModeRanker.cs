using System.Collections.Generic;
using UnityEngine;

public class BombModeRanker : GameRanker
{
    public List<int> pointsToDistribute;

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
