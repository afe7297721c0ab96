/*
 * Unity component holding settings, progression and upgrade stats plus a version number, all kept
 * out of Unity serialization.
 */
using System;
using UnityEngine;

public class GameStats : MonoBehaviour
{
	
	[NonSerialized]
	public SettingsStats
		settingsStats;
	[NonSerialized]
	public ProgressionStats progressionStats;
	[NonSerialized]
	public UpgradeStats
		upgradeStats;
	[NonSerialized]
	public int version = 1;
}
