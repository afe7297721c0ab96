// Languages of the game's texts; undefined until the player or the system picks one.
public enum Language
{
    undefined,
    english,
    french
}
