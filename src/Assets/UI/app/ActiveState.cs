// Update layers of the game: Generic always runs; the others run while they are PuppetMaster.gameState.
public enum ActiveState
{
    Generic,
    Interface,
    InterfaceAlternative,
    Play,
    PlayAlternative,
    Pause,
    PauseAlternative
}
