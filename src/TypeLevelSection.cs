/// <summary>
/// Level sections; PauseMenu only responds to Escape during Game.
/// </summary>
public enum TypeLevelSection
{
    MainMenu,
    Game
}
