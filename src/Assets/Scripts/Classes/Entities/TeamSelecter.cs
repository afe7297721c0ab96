using UnityEngine;

public class TeamSelecter : MonoBehaviour
{
    public static Transform[][] teams;
    public static bool goodTeams;

    public void setChar(MainChar c)
    {
    }

    public void stop()
    {
    }

    public void disappear()
    {
    }
}
