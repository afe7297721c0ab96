using UnityEngine;

// Stats component of the save object for upgrades (GameStats.upgradeStats); the game keeps none yet.
public class UpgradeStats : MonoBehaviour
{
}
