/*
 * Component that holds saved settings: AI difficulty, sound levels, camera adjustment, tutorial
 * flag and language.
 */
using UnityEngine;

public class SettingsStats : MonoBehaviour {
    public int aiDiff;
    public float SoundBalance = 0.5f;
    public float BGMVol = 1;
    public float SFXVol = 1;
    public float camAdj = 1;
    public bool showTuto = true;
    public Language language = Language.undefined;
}
