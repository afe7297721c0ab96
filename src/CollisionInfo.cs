/*
 * Argument of collision messages: who touched, with which tag, and whether it answers an earlier
 * message.
 */
using UnityEngine;

public class CollisionInfo
{
    public MonoBehaviour toucher;
    public string tag;
    public bool answering;

    public CollisionInfo(MonoBehaviour toucher, string tag, bool answering = false)
    {
        this.toucher = toucher;
        this.tag = tag;
        this.answering = answering;
    }
}
