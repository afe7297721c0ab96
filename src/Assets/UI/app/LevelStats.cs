/*
 * Saved progress for one level, matched by systemName; Set returns this so entries can be built in
 * one expression.
 */
using UnityEngine;

public class LevelStats {
	public int levelState;
	public int bestScore;
    public int coopBestScore;
	public string systemName;

    public LevelStats Set(string systemName,int levelState)
    {
		this.levelState = levelState;
		this.systemName = systemName;
		return this;
	}
}
